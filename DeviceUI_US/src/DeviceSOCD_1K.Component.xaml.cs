using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

#nullable disable
namespace DeviceUI
{
    /// <summary>
    /// The rest of the markup compiler's code for DeviceSOCD_1K.xaml (the project keeps the
    /// generated DeviceSOCD_1K.g.cs out): loading the page, and the events of its templates
    /// (ids 2-4 in the UserControl's styles, 10-12 in comPofile's item template).
    /// </summary>
    public partial class DeviceSOCD_1K
    {
        private bool _contentLoaded;

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
                return;
            this._contentLoaded = true;
            Application.LoadComponent((object)this, new Uri("/KG657U_US;component/src/devicesocd_1k.xaml", UriKind.Relative));
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 2:
                    ((Grid)target).Loaded += new RoutedEventHandler(this.G_Loaded);
                    break;
                case 3:
                    ((Grid)target).Loaded += new RoutedEventHandler(this.G_Loaded);
                    break;
                case 4:
                    ((Thumb)target).PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.Thumb_PreviewMouseLeftButtonUp);
                    break;
                case 10:
                    ((Button)target).Click += new RoutedEventHandler(this.Button_Click);
                    break;
                case 11:
                    ((Button)target).Click += new RoutedEventHandler(this.edit_Click);
                    break;
                case 12:
                    ((Button)target).Click += new RoutedEventHandler(this.edit_Click);
                    break;
            }
        }
    }
}
