/*
 * View model for the transfer result summary and its detail dialog. It is built from the
 * completion counts and the per-item result list, and derives the all-success flag and the
 * localized message from them. The success and skip commands filter the stored list, fill the row
 * collection on a worker thread that queues each row to the UI dispatcher, and show
 * ResultDetailView modally with this same object as data context. The two share commands open
 * localized URLs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AppTransUI.Utilities;
using AppTransUI.View;
using CalrivioPodLib;
using CalrivioPodLib.CommonEnum;
using CalrivioPodLib.Transfer;
using CalrivioPodLib.Transfer.Entity;

namespace AppTransUI.ViewModel
{
    public class ResultDetailViewModel : ViewModelBase
    {
        #region 变量声明
        /// <summary>
        /// The full per-item list given at construction. showResultDetail filters it again each
        /// time a detail command runs.
        /// </summary>
        private List<RsultInfoEntity> _progressList;
        /// <summary>
        /// Rows bound by the detail dialog. UpdateResultDetailCollection clears and refills this
        /// collection.
        /// </summary>
        private ObservableCollection<RsultInfoEntityViewModel> _resultDetailCollection;
        private bool _isAllSuccess;
        private ICommand _successCommand;
        private ICommand _skipsCommand;
        private ICommand _shareToFacebookCommand;
        private ICommand _shareToCNetCommand;

        private string _message = " Message";
        /// <summary>
        /// Counts are held as text, so the all-success test compares against the string "0".
        /// </summary>
        private string _successCount = "0";
        private string _failCount = "0";
        private string _skippedCount = "0";
        private string _totalMessageCount = "";
        private string _productName = "";
        #endregion

        public ResultDetailViewModel(List<RsultInfoEntity> progressList)
        {
            _progressList = progressList;

            if (this.ResultDetailCollection == null)
            {
                this.ResultDetailCollection = new ObservableCollection<RsultInfoEntityViewModel>();//初始化
            }


        }

        /// <summary>
        /// The completion parameters of the transfer are its success, failure and skip counts.
        /// </summary>
        public ResultDetailViewModel(object[] completeParms, List<RsultInfoEntity> progressList)
            : this(progressList)
        {
            // Entries 0, 1 and 2 are the success, fail and skip counts. A null array or one with
            // fewer than three entries leaves every count at "0", so the result counts as all
            // success. For example, {5, 0, 2} gives IsAllSuccess false, because skips are not
            // zero.
            if (completeParms != null && completeParms.Length >= 3)
            {
                SuccessCount = completeParms[0].ToString();
                FailCount = completeParms[1].ToString();
                SkippedCount = completeParms[2].ToString();
            }
            IsAllSuccess = FailCount == "0" && SkippedCount == "0";
            Message = LanguageResManager.GetResourceValue(IsAllSuccess ? "MSG_Result_AllSuccess" : "MSG_Result_NotAllSuccess");
        }

        #region 属性定义

        public ObservableCollection<RsultInfoEntityViewModel> ResultDetailCollection
        {
            get { return _resultDetailCollection; }
            set
            {
                _resultDetailCollection = value;
                OnPropertyChanged("ResultDetailCollection");
            }
        }
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }
        /// <summary>
        /// This property raises no change notification, so bindings keep the value they first read.
        /// </summary>
        public bool IsAllSuccess
        {
            get { return _isAllSuccess; }
            set
            {
                _isAllSuccess = value;
            }
        }
        public string SuccessCount
        {
            get { return _successCount; }
            set
            {
                _successCount = value;
                OnPropertyChanged("SuccessCount");
            }
        }
        public string FailCount
        {
            get { return _failCount; }
            set
            {
                _failCount = value;
                OnPropertyChanged("FailCount");
            }
        }
        public string SkippedCount
        {
            get { return _skippedCount; }
            set
            {
                _skippedCount = value;
                OnPropertyChanged("SkippedCount");
            }
        }
        public string TotalMessageCount
        {
            get { return _totalMessageCount; }
            set
            {
                _totalMessageCount = value;
                OnPropertyChanged("TotalMessageCount");
            }
        }
        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public ICommand SuccessCommand
        {
            get
            {
                // Each read of the getter builds a new RelayCommand that opens the success-only
                // detail dialog.
                return new RelayCommand(param =>
                {
                    this.ShowTransferSuccessDetailed();
                });
            }
            set
            {
                _successCommand = value;
            }
        }
        public ICommand SkipsCommand
        {
            get
            {
                // This opens the detail dialog for every entry that did not succeed.
                return new RelayCommand(param =>
                {
                    this.ShowTransferSkipsDetailed();
                });
            }
            set
            {
                _skipsCommand = value;
            }
        }

        public ICommand ShareToFacebookCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    this.OpenBrowserFacePage();
                });
            }
            set
            {
                _shareToFacebookCommand = value;
            }
        }
        public ICommand ShareToCNetCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    this.OpenBrowserCNetPage();
                });
            }
            set
            {
                _shareToCNetCommand = value;
            }
        }

        #endregion


        /// <summary>
        /// Clearing happens on the caller's thread, and the rows are built on a new thread. Each
        /// add is queued with Dispatcher.BeginInvoke, and queued work at the same priority runs in
        /// order. So the rows appear in list order and the count text is computed after all of them
        /// are added. A null or empty list leaves TotalMessageCount untouched. The parameter hides
        /// the field of the same name.
        /// </summary>
        public void UpdateResultDetailCollection(List<RsultInfoEntity> _progressList)
        {
            ResultDetailCollection.Clear();

            Thread fillRowsThread = new Thread(() =>
            {
                if (_progressList != null && _progressList.Count > 0)
                {
                    foreach (RsultInfoEntity resultInfo in _progressList)
                    {
                        RsultInfoEntityViewModel resultRow = new RsultInfoEntityViewModel();
                        resultRow.ProgressEventName = resultInfo.ProgressEventName;
                        resultRow.ResultType = resultInfo.ResultType.ToString();
                        resultRow.ResultRemark = resultInfo.ReasonText;
                        // ReasonText is a resource key. When FormatArgument has entries, the
                        // localized text is used as a format string; for example, a "{0} failed"
                        // template with argument "X" gives "X failed".
                        if (resultInfo.FormatArgument != null && resultInfo.FormatArgument.Length > 0)
                        {
                            resultRow.ResultRemark = string.Format(LanguageResManager.GetResourceValue(resultInfo.ReasonText), resultInfo.FormatArgument);
                        }
                        else
                        {
                            resultRow.ResultRemark = LanguageResManager.GetResourceValue(resultInfo.ReasonText);
                        }
                        // A collection bound to WPF must be changed on the dispatcher thread,
                        // which is why each add is marshalled here.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ResultDetailCollection.Add(resultRow);
                        }));
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Three rows give "3 " plus the MSG_Result_items text, while exactly one
                        // row uses the singular MSG_Result_item key.
                        if (ResultDetailCollection.Count() > 1)
                        {
                            this.TotalMessageCount = ResultDetailCollection.Count().ToString() + " " + LanguageResManager.GetResourceValue("MSG_Result_items");
                        }
                        else
                        {
                            this.TotalMessageCount = ResultDetailCollection.Count().ToString() + " " + LanguageResManager.GetResourceValue("MSG_Result_item");
                        }
                    }));
                }

            });

            fillRowsThread.Start();
        }

        private void ShowTransferSuccessDetailed()
        {
            this.showResultDetail(ResultTypeEnum.Success);
        }
        private void ShowTransferSkipsDetailed()
        {
            this.showResultDetail(ResultTypeEnum.Skip);
        }

        private void showResultDetail(ResultTypeEnum QueryType)
        {
            List<RsultInfoEntity> resultCollection = null;
            if (QueryType == ResultTypeEnum.Success)
            {
                // Success shows only Success entries, and any other type shows every entry that is
                // not Success, so failures appear there too.
                resultCollection = _progressList.FindAll(p => p.ResultType == QueryType);

            }
            else
            {
                resultCollection = _progressList.FindAll(p => p.ResultType != ResultTypeEnum.Success);
            }

            bool isApp = false;
            if (resultCollection != null && resultCollection.Count > 0)
            {
                var tempapp = resultCollection.First();
                // Only the first matching entry sets the dialog mode: isApp is true when its
                // lower-cased ReasonText contains "app".
                if (tempapp.ReasonText.ToLower().Contains("app"))
                {
                    isApp = true;
                }
            }
            else
            {
                // With no rows to show, the count text is blanked here, because the fill step sets
                // none for an empty list.
                this.TotalMessageCount = "";
            }

            var resultDetail = new View.Dialog.ResultDetailView(QueryType, isApp);


            this.UpdateResultDetailCollection(resultCollection);

            // The dialog's owner becomes the first ResultView among the main window's owned
            // windows. If there is none, the dialog stays unowned.
            var mainWnd = Utilities.MainViewManage.getInstence().MainWindowObject;
            var ownedWnds = mainWnd.OwnedWindows;
            if (ownedWnds != null && ownedWnds.Count > 0)
            {
                foreach (var wnd in ownedWnds)
                {
                    if (wnd is View.ResultView)
                    {
                        resultDetail.Owner = (wnd as View.ResultView);
                        break;

                    }
                }
            }


            resultDetail.DataContext = this;
            // ShowDialog blocks here but runs a nested message loop, so rows queued by the fill
            // thread keep arriving while the dialog is open.
            resultDetail.ShowDialog();
        }

        private void OpenBrowserFacePage()
        {
            string URLString = LanguageResManager.GetResourceValue("Facebook_Url");
            this.OpenBrowser(URLString);
        }
        private void OpenBrowserCNetPage()
        {
            string URLString = LanguageResManager.GetResourceValue("Cnet_Url");
            this.OpenBrowser(URLString);
        }

        private void OpenBrowser(string URLString)
        {
            try
            {
                // An empty or missing URL does nothing. Any exception from Process.Start,
                // including having no handler for the URL, is caught and ignored.
                if (!string.IsNullOrEmpty(URLString))
                {
                    Process.Start(URLString);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
