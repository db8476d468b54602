using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DeviceUI.Control
{
    /// <summary>
    /// Flat按钮
    /// </summary>
    public class RadioButtonEx : RadioButton
    {
        /// <summary>
        /// 显示的图片路径
        /// </summary>
        public string Img
        {
            // Path to the image shown on the button; the image itself is not loaded by this class.
            get { return (string)this.GetValue(ImgProperty); }
            set { this.SetValue(ImgProperty, value); }
        }

        /// <summary>
        /// 显示的图片路径(DependencyProperty)
        /// </summary>
        public static DependencyProperty ImgProperty =
            DependencyProperty.Register("Img", typeof(string), typeof(RadioButtonEx), new PropertyMetadata(""));

        /// <summary>
        /// 创建 RadioButtonEx 的实例
        /// </summary>
        public RadioButtonEx()
        {
        }
    }
}
