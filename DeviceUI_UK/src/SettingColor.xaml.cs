/*
 * Colour-picker window: when constructed it copies the pixels of the imgColorGrid image into a
 * System.Drawing bitmap, and a left click on that image moves a marker dot and shows the clicked
 * pixel's colour as text and as the label's background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DeviceUI
{
    /// <summary>
    /// SettingColor.xaml 的交互逻辑
    /// </summary>
    public partial class SettingColor : Window
    {
        public System.Drawing.Bitmap Map;
        public SettingColor()
        {
            InitializeComponent();
            // GetMap needs InitializeComponent first because it reads imgColorGrid.Source; a
            // source that is not a BitmapSource throws InvalidCastException.
            GetMap();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        public void GetMap()
        {
            System.Windows.Media.Imaging.BitmapSource img = (BitmapSource)this.imgColorGrid.Source;
            Map = new System.Drawing.Bitmap(img.PixelWidth, img.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData data = Map.LockBits(
                                                        new System.Drawing.Rectangle(System.Drawing.Point.Empty, Map.Size),
                                                        System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                                        System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole image into the locked buffer of Height times Stride
            // bytes; for example, 200 by 100 pixels gives a stride of 800 and 80,000 bytes.
            img.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);
            Map.UnlockBits(data);

        }

        private void imgColorGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point p = e.GetPosition(imgColorGrid);
                // Example: a click at (10, 20) puts the dot at left 64 and top 94.
                Canvas.SetTop(imgColorGridDot, p.Y + 88 - 14);
                Canvas.SetLeft(imgColorGridDot, p.X + 68 - 14);


                // GetPixel throws ArgumentOutOfRangeException for negative or out-of-range
                // coordinates.
                System.Drawing.Color color = Map.GetPixel((int)p.X, (int)p.Y);
                System.Windows.Media.Color colorSys = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
                // Color.ToString gives the #AARRGGBB hex form, for example #FFFF0000 for opaque
                // red.
                lbRGB.Content = colorSys.ToString();
                lbRGB.Background = new SolidColorBrush(colorSys);
            }
        }
    }
}
