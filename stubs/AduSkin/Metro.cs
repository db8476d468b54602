// Stand-in for the AduSkin WPF control library: the two controls the project uses, on plain
// WPF bases.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AduSkin.Controls.Metro
{
    /// <summary>An on/off switch.</summary>
    public class MetroSwitch : ToggleButton
    {
    }

    /// <summary>A busy indicator.</summary>
    public class AduLoading : ProgressBar
    {
        public AduLoading()
        {
            IsIndeterminate = true;
        }
    }
}
