/*
 * Holds one bindable row for editing a device's profile name: an index kept as a string, the
 * device name and a check state, each raising PropertyChanged with its own name on every
 * assignment.
 */
using System.ComponentModel;

namespace DeviceUI.SDK
{
    public class ProfileNameEditClass:INotifyPropertyChanged
    {
        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Private Variables

        private string cbIndex;
        private string szDeviceName;
        private bool check;
        public string CbIndex { get => cbIndex; set { cbIndex = value; OnPropertyChanged("CbIndex"); } }
        public string SzDeviceName { get => szDeviceName; set { szDeviceName = value; OnPropertyChanged("SzDeviceName"); } }
        /// <summary>
        /// Check starts false, so the row is unchecked until assigned.
        /// </summary>
        public bool Check { get => check; set { check =value; OnPropertyChanged("Check"); } }
        #endregion
    }
}
