using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DeviceUI.SDK;

namespace DeviceUI.Control
{
    /// <summary>
    /// Renames one profile on the device and in the combo's list.
    /// </summary>
    public partial class EditProfileName : Window
    {
        private ComboBox comPofile;
        private string deviceId;
        private ObservableCollection<ProfileName> list;

        /// <summary>
        /// The edited entry. It keeps its old name when the dialog is cancelled or the device
        /// refuses the new one, so callers can always reselect it by this name.
        /// </summary>
        public ProfileName GetProfile { get; private set; }

        public EditProfileName(ComboBox comPofile, string deviceId, string profileName, ObservableCollection<ProfileName> list)
        {
            InitializeComponent();
            this.comPofile = comPofile;
            this.deviceId = deviceId;
            this.list = list;
            GetProfile = list.ToList().Find(v => v.Name == profileName);
            txtName.Text = profileName;
            btnCancel.Content = Internationalization.FindString("Utility.Main.Cancel");
            btnOK.Content = Internationalization.FindString("Utility.Main.Apply");
        }

        /// <summary>
        /// An empty name or one another profile holds is not sent to the device.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string name = txtName.Text.Trim();
            if (name != string.Empty && !list.ToList().Exists(v => v.Name == name)
                && Device_SDK.RenameProfile(deviceId, GetProfile.Name, name))
            {
                GetProfile.Name = name;
                GetProfile.ConvertName = name;
                // The combo's Text (the name export uses) follows only a selection change.
                if (comPofile.SelectedItem == GetProfile)
                {
                    comPofile.Text = name;
                }
            }
            DialogResult = true;
        }
    }
}
