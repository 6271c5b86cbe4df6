/*
 * Wraps one ApplicationEntry as a row of the app list. Key, name and version are read straight
 * from the entry, and only IsChecked is stored in the row itself.
 */
using CalrivioPodLib.Applications;

namespace AppTransUI.ViewModel
{
    /// <summary>
    /// App列表中的一行
    /// </summary>
    public class AppTransDetailViewModel : ViewModelBase
    {
        public ApplicationEntry _applicationEntry;
        private bool _isChecked;

        public AppTransDetailViewModel(ApplicationEntry applicationEntry)
        {
            _applicationEntry = applicationEntry;
        }

        public string AppKey
        {
            get { return _applicationEntry.AppKey; }
        }

        public string AppName
        {
            get { return _applicationEntry.AppName; }
        }

        public string AppVersion
        {
            get { return _applicationEntry.AppVersion; }
        }

        /// <summary>
        /// Calls OnPropertyChanged on every set, without comparing with the old value.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                this.OnPropertyChanged("IsChecked");
            }
        }
    }
}
