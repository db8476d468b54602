/*
 * Holds the data a WPF view binds to for one macro: a name and ID that raise change notifications,
 * a plain MacroID field, and a collection of MacroUIItem rows for its steps. Each row notifies on
 * every setter. Assigning a row's ItemAction to "KeyDown", "KeyUp" or "Delay" also sets its label
 * width, edit and delete visibility and icon path, so the view needs only the action to lay out a
 * row.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace DeviceUI.SDK
{
    public class Macro : INotifyPropertyChanged
    {
        #region Event Handlers
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name, and does nothing when no handler is
        /// attached; every Macro setter calls it even when the value is unchanged.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region Public Variables
        /// <summary>
        /// Plain field, so assigning it raises no PropertyChanged, unlike Name and ID.
        /// </summary>
        public string MacroID;
        #endregion

        #region Public Methods
        public class MacroUIItem : INotifyPropertyChanged
        {
            #region Event Handlers
            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged(string propertyName)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            #endregion

            #region Public Variables
            private int labelWidth;
            private int iD;
            private string itemType;
            private string itemTxt;
            private string itemAction;
            private int delay;
            private string imagePath;
            private Visibility edit, del;
            /// <summary>
            /// Plain byte field, so changing the key code raises no notification; the ItemAction
            /// setter never touches it.
            /// </summary>
            public byte KeyCode;
            public int LabelWidth
            {
                get { return labelWidth; }
                set { labelWidth = value; OnPropertyChanged("LabelWidth"); }
            }
            public int ID
            {
                get { return iD; }
                set { iD = value; OnPropertyChanged("ID"); }
            }
            public Visibility Edit
            {
                get { return edit; }
                set { edit = value; OnPropertyChanged("Edit"); }
            }
            public Visibility Del
            {
                get { return del; }
                set { del = value; OnPropertyChanged("Del"); }
            }
            public string ImagePath
            {
                get { return imagePath; }
                set { imagePath = value; OnPropertyChanged("ImagePath"); }
            }

            public string ItemType
            {
                get { return itemType; }
                set { itemType = value; OnPropertyChanged("ItemType"); }
            }
            public string ItemTxt
            {
                get { return itemTxt; }
                set { itemTxt = value; OnPropertyChanged("ItemTxt"); }
            }
            public string ItemAction
            {
                get { return itemAction; }
                // The action is stored before the switch, so handlers reacting to LabelWidth,
                // Edit, Del or ImagePath already read the new ItemAction; its own notification
                // fires last.
                set
                {
                    itemAction = value;
                    // Matching is exact and case-sensitive. Key rows get a delete button and no
                    // edit button, and a "Delay" row gets the reverse (Edit Visible, Del
                    // Collapsed). Any other value, such as "keydown", leaves all four display
                    // properties at their previous values.
                    switch (value)
                    {
                        case "KeyDown":
                            LabelWidth = 40;
                            Edit = Visibility.Collapsed;
                            Del = Visibility.Visible;
                            ImagePath = "/KG657U_US;component/Resources/Images/DeviceUI/icon_011_pre.png";
                            break;
                        case "KeyUp":
                            LabelWidth = 40;
                            Edit = Visibility.Collapsed;
                            Del = Visibility.Visible;
                            ImagePath = "/KG657U_US;component/Resources/Images/DeviceUI/icon_012_pre.png";
                            break;
                        case "Delay":
                            LabelWidth = 40;
                            Edit = Visibility.Visible;
                            Del = Visibility.Collapsed;
                            ImagePath = "/KG657U_US;component/Resources/Images/DeviceUI/icon_009_pre.png";
                            break;
                    }
                    OnPropertyChanged("ItemAction");
                }
            }
            public int Delay
            {
                get { return delay; }
                set { delay = value; OnPropertyChanged("Delay"); }
            }
            #endregion
        }
        #endregion

        #region private Variables
        private string name;
        private int iD;
        #endregion
        #region public Variables
        /// <summary>
        /// Starts null until a caller assigns a collection; the ObservableCollection reports added
        /// or removed rows, but replacing the field itself raises no event.
        /// </summary>
        public ObservableCollection<MacroUIItem> MacroItemList;
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public int ID
        {
            get { return iD; }
            set { iD = value; OnPropertyChanged("ID"); }
        }
        #endregion
    }
}
