/*
 * Presents one UpdateInfo to the update details view. Version and the two dates are read-only
 * formatted text. UpdateUri, Remark and Needupdate write straight through to the wrapped
 * UpdateInfo and raise a change notification only when the value differs. ProductName is stored
 * here and notifies on every set, and Releaselog turns the release log list into a numbered text
 * block.
 */
using System;
using System.Collections.Generic;
using AppTransUI.Model.Entity;


namespace AppTransUI.ViewModel
{
    public class UpdateDetailViewModel : ViewModelBase
    {

        /// <summary>
        /// Shared with the caller, so edits made through the setters are visible to any other
        /// holder of this UpdateInfo.
        /// </summary>
        private readonly UpdateInfo _updateInfo;
        private string _productName;

        public UpdateDetailViewModel(UpdateInfo updateInfo)
        {
            this._updateInfo = updateInfo;
        }

        public string Version
        {
            get
            {
                return this._updateInfo.AppVersion.ToString();
            }
        }

        public string Releasedate
        {
            get
            {
                // Eight digits with no separators, while Updatedate uses dashes, colons and a
                // 24-hour clock.
                return _updateInfo.ReleaseDateTime.ToString("yyyyMMdd");
            }
        }

        public string Updatedate
        {
            get
            {
                return _updateInfo.UpdateDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }



        public string UpdateUri
        {
            get
            {
                return this._updateInfo.UpdateURI;
            }
            set
            {
                if (value == this._updateInfo.UpdateURI)
                {
                    return;
                }
                this._updateInfo.UpdateURI = value;
                base.OnPropertyChanged("UpdateUri");
            }
        }

        public string Remark
        {
            get
            {
                return this._updateInfo.Remark;
            }
            set
            {
                if (value == this._updateInfo.Remark)
                {
                    return;
                }
                this._updateInfo.Remark = value;
                base.OnPropertyChanged("Remark");
            }
        }

        public bool Needupdate
        {
            get
            {
                return this._updateInfo.MustUpdate;
            }
            set
            {
                if (value == this._updateInfo.MustUpdate)
                {
                    return;
                }
                this._updateInfo.MustUpdate = value;
                base.OnPropertyChanged("Needupdate");
            }
        }

        public string Releaselog
        {
            get
            {
                // Rebuilt on every read, and no change notification is raised for it.
                return GetDisplayLog(this._updateInfo.ReleaseLogList);
            }
        }

        public string ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                this._productName = value;
                base.OnPropertyChanged("ProductName");
            }
        }

        private string GetDisplayLog(List<ReleaseLog> ReleaseLoglist)
        {
            string resultString = "";
            int i = 1;
            // Hidden entries are skipped without using up a number: entries A, hidden B and C give
            // "1. A\n2. C\n", and an empty list gives "".
            foreach (ReleaseLog temp in ReleaseLoglist)
            {
                if (temp.Display)
                {
                    resultString += i + ". " + temp.Detail + "\n";
                    i++;
                }
            }
            return resultString;
        }
    }
}
