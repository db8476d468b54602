/*
 * Describes one entry in a profile list for a WPF view: its index, its name, and four Visibility
 * values that show or hide the entry's add, edit, delete and text elements. Every property setter
 * raises PropertyChanged with its own name, while ConvertName is a plain field that raises
 * nothing.
 */
using System.ComponentModel;
using System.Windows;

namespace DeviceUI.SDK
{
    public class ProfileName:INotifyPropertyChanged
    {
        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Private Variables
        private int index;
        private string name;
        /// <summary>
        /// Each Visibility field starts at its enum default, Visibility.Visible, so all four
        /// elements show until a caller collapses or hides them.
        /// </summary>
        private Visibility edit;
        private Visibility delete;
        private Visibility showTxt;
        private Visibility add;
        #endregion
        #region Public Variables
        public string ConvertName;
        public Visibility Add
        {
            get { return add; }
            set { add = value; OnPropertyChanged("Add"); }
        }
        public Visibility ShowTxt
        {
            get { return showTxt; }
            set { showTxt = value; OnPropertyChanged("ShowTxt"); }
        }
        public Visibility Edit
        {
            get { return edit; }
            set { edit = value;OnPropertyChanged("Edit"); }
        }
        public Visibility Delete
        {
            get { return delete; }
            set { delete = value; OnPropertyChanged("Delete"); }
        }
        public int Index
        {
            get { return index; }
            set { index = value; OnPropertyChanged("Index"); }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        #endregion
    }
}
