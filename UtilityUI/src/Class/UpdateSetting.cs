/*
 * Holds update settings for data binding: setting Cur_Version or No_check_version raises
 * PropertyChanged with the property's name, while the public fields Cur_FullVersion and URL change
 * silently.
 */
using System.ComponentModel;

namespace UtilityUI.Class
{
    public class UpdateSetting : INotifyPropertyChanged
    {
        public string Cur_FullVersion;
        private string cur_Version;

        private bool no_check_version;
        public string URL;


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers attached, setters just store the value.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        public string Cur_Version
        {
            get { return cur_Version; }
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                cur_Version = value;
                OnPropertyChanged("Cur_Version");
            }
        }

        public bool No_check_version
        {
            get { return no_check_version; }
            set
            {
                no_check_version = value;
                OnPropertyChanged("No_check_version");
            }
        }
    }
}
