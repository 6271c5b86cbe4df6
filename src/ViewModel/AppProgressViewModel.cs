/*
 * Drives the progress dialog for an app transfer: it subscribes to a progress object's events and
 * turns their percents and message IDs into bindable bar values and localized text. It also picks
 * device images for both ends of the transfer. When a single app finishes, it reloads that app
 * from the target device and puts it into the left or right list of the main view model. When the
 * whole transfer finishes, it fills both bars, closes an open message dialog, drops its event
 * handlers and starts a timer that closes the progress view once and opens a result dialog. A
 * close command lets the user cancel after a yes/no confirmation.
 */
using CalrivioPodLib;
using CalrivioPodLib.CPod;
using CalrivioPodLib.Transfer;
using CalrivioPodLib.Transfer.AppOperate;
using CalrivioPodLib.Transfer.Entity;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AppTransUI.Utilities;
using IPhoneConnector;
using System.Linq;
using AppTransUI.View.Dialog;
using ToolsHelper.SysLog;
using System.Collections.ObjectModel;

namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 显示进度条VM
    /// </summary>
    public class AppProgressViewModel : ViewModelBase
    {
        #region 内部字段属性

        private System.Timers.Timer timer = new System.Timers.Timer();
        private AbstractProgress _progress;
        /// <summary>
        /// Key of the target device, looked up in CIPodManager both for the destination image and
        /// for reloading finished apps; an empty key skips the list refresh in
        /// Progress_AppCompleteEvent.
        /// </summary>
        private string _identify = "";
        private string _fromIdentify = "";
        private AppTransViewModel _applicationVM;
        /// <summary>
        /// Picks which pair of images SetFromImgAndToImg shows: PC, iTunes or a device on either
        /// side.
        /// </summary>
        private OperatingType _operate;
        /// <summary>
        /// Holds "toLeft" or "toRight" and decides whether finished apps go into LeftAppDetail or
        /// RightAppDetail and which list view selects them.
        /// </summary>
        private string _toOperateDetails = "";
        /// <summary>
        /// Runs on the dispatcher and drives the automatic close after completion; it is started
        /// only in Progress_AppAllCompleteEvent and stopped in OnTick.
        /// </summary>
        private DispatcherTimer _timer = new DispatcherTimer();
        private AppTransUI.View.Dialog.AppProgressView ProgressViewObject;
        /// <summary>
        /// Parameters of the all-complete event, stored until OnTick hands them to the result
        /// dialog; null until that event fires.
        /// </summary>
        object[] completeParms;

        private ICommand _closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                // Each read builds a RelayCommand that ignores its parameter and runs
                // CloseProgressWindow.
                return new RelayCommand((param) => { CloseProgressWindow(); });
            }
            set
            {
                _closeCommand = value;
            }
        }

        /// <summary>
        /// 进度条的进度
        /// </summary>
        private double _currentProrgess;
        /// <summary>
        /// Width that percent values are scaled into, so both bars run from 0 to this value; 50%
        /// gives 180 with the default 360.
        /// </summary>
        private double _programWidth = 360d;

        /// <summary>
        /// 总进度条宽度
        /// </summary>
        public double ProgramWidth
        {
            get { return _programWidth; }
            set { _programWidth = value; }
        }

        #region 界面显示的文字和值

        /// <summary>
        /// 单一进度的进度条相关信息
        /// </summary>
        private string _progressMessage = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_Progress_InitTotalProgress");
        /// <summary>
        /// Starts with a localized initial text and is replaced by the localized status of each
        /// progress event.
        /// </summary>
        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                // The equality check skips the change notification when the text is unchanged.
                if (_progressMessage == value) return;
                _progressMessage = value;
                this.OnPropertyChanged("ProgressMessage");
            }
        }

        private string _progressTotalMessage = "";
        public string ProgressTotalMessage
        {
            get { return _progressTotalMessage; }
            set
            {
                if (_progressTotalMessage == value) return;
                _progressTotalMessage = value;
                this.OnPropertyChanged("ProgressTotalMessage");

            }
        }


        /// <summary>
        /// 显示进度
        /// </summary>
        /// <param name="progress"></param>
        private string _elapsedTime = "";
        public string ElapsedTime
        {
            get { return _elapsedTime; }

            set
            {
                if (_elapsedTime == value) return;
                _elapsedTime = value;
                this.OnPropertyChanged("ElapsedTime");
            }
        }

        private string _remainTime = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_Progress_InitRemainTime");
        public string RemainTime
        {
            get { return _remainTime; }
            set
            {
                if (_remainTime == value) return;
                _remainTime = value;
                this.OnPropertyChanged("RemainTime");
            }
        }

        /// <summary>
        /// Value of the single-item bar, in the range 0 to ProgramWidth rather than 0 to 100.
        /// </summary>
        public double CurrentProrgess
        {
            get
            {
                return _currentProrgess;
            }

            set
            {
                if (_currentProrgess == value) return;
                _currentProrgess = value;
                this.OnPropertyChanged("CurrentProrgess");
            }
        }


        private double _totalProrgess;
        /// <summary>
        /// Value of the total bar, also scaled to ProgramWidth; it follows each reported total even
        /// when it drops.
        /// </summary>
        public double TotalProrgess
        {
            get
            {
                return _totalProrgess;
            }

            set
            {
                if (_totalProrgess == value) return;
                _totalProrgess = value;
                this.OnPropertyChanged("TotalProrgess");
            }
        }

        #endregion

        /// <summary>
        /// 这个进度对象，通过这个对象创建相关实现类。
        /// </summary>
        public AbstractProgress Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
            }
        }
        private string _fromImagePath = "";
        /// <summary>
        /// 源设备图片路径
        /// </summary>
        /// 
        public string FromImagePath
        {
            get { return _fromImagePath; }
            set
            {
                _fromImagePath = value;
                this.OnPropertyChanged("FromImagePath");

            }
        }
        private string _toImagePath = "";
        /// <summary>
        /// 目标设备图片路径
        /// </summary>
        public string ToImagePath
        {
            get { return _toImagePath; }
            set
            {
                _toImagePath = value;
                this.OnPropertyChanged("ToImagePath");
            }
        }


        /// <summary>
        /// Seconds between the all-complete event and OnTick; read once when that timer starts, so
        /// changes made later have no effect.
        /// </summary>
        private uint _closeWindowTimer = 1u;

        /// <summary>
        /// 关闭窗口时间，单位为秒，默认1秒
        /// </summary>
        public uint CloseWindowTimer
        {
            get { return _closeWindowTimer; }
            set { _closeWindowTimer = value; }
        }


        /// <summary>
        /// Text shown beside the single-item bar; unlike the numeric setters, this setter always
        /// raises the notification.
        /// </summary>
        private string _currProgressValues = "0%";
        /// <summary>
        /// 当前进度
        /// </summary>
        public string CurrProgressValues
        {
            get { return _currProgressValues; }
            set
            {
                _currProgressValues = value;
                this.OnPropertyChanged("CurrProgressValues");
            }
        }

        private string _totalProgressValues = "0%";
        /// <summary>
        /// 总进度
        /// </summary>
        public string TotalProgressValues
        {
            get { return _totalProgressValues; }
            set
            {
                _totalProgressValues = value;
                this.OnPropertyChanged("TotalProgressValues");
            }
        }


        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="identify"></param>
        public AppProgressViewModel(AbstractProgress progress, OperatingType operate, string FromIdentify, string ToIdentify, AppTransUI.View.Dialog.AppProgressView progressViewObject)
        {
            // Only this constructor resets ElapsedTime to the text for zero time, and it leaves
            // the main view model unset and the list direction empty.
            this.Progress = progress;
            this._fromIdentify = FromIdentify;
            this._identify = ToIdentify;
            this._operate = operate;
            this.ProgressViewObject = progressViewObject;
            ElapsedTime = Helpers.GetProgressTimeString(0);
            //根据解析的情况，动态替换底部图片。
            SetFromImgAndToImg();
            //启动进度条
            progress.startProgress();
            //注册方法
            RegistMethod();
        }
        /// <summary>
        /// Used when finished apps must appear in one of the main window's app lists; appVM
        /// supplies those lists and ToOperateDetails chooses which one.
        /// </summary>
        public AppProgressViewModel(AbstractProgress progress, AppTransViewModel appVM, OperatingType operate, string FromIdentify, string ToIdentify, AppTransUI.View.Dialog.AppProgressView progressViewObject, string ToOperateDetails)
        {
            this.Progress = progress;
            this._applicationVM = appVM;
            this._fromIdentify = FromIdentify;
            this._identify = ToIdentify;
            this._toOperateDetails = ToOperateDetails;//toLeft或者toRight
            this._operate = operate;
            this.ProgressViewObject = progressViewObject;
            //根据解析的情况，动态替换底部图片。
            SetFromImgAndToImg();
            //启动进度条
            progress.startProgress();
            //注册方法
            RegistMethod();
        }

        /// <summary>
        /// Highest total percent seen so far; it starts at 0, only grows, and nothing in this class
        /// resets it.
        /// </summary>
        private double _maxTotalPercent;
        /// <summary>
        /// 注册方法
        /// </summary>
        private void RegistMethod()
        {
            // Each of the six handlers added here is removed in Progress_AppAllCompleteEvent;
            // removal works because delegates built from the same method and target compare equal.
            Progress.AppAllCompleteEvent += new AbstractProgress.AppAllCompleteHandle(Progress_AppAllCompleteEvent);
            this.Progress.AppCofirmMessageEvent += new AbstractProgress.AppCofirmMessageHandle(Progress_AppCofirmMessageEvent);
            this.Progress.AppCompleteEvent += new AbstractProgress.AppCompleteHandle(Progress_AppCompleteEvent);
            this.Progress.AppErrorMessageEvent += new AbstractProgress.AppErrorMessageHandle(Progress_AppErrorMessageEvent);
            this.Progress.AppProgressMessageEvent += new AbstractProgress.AppProgressMessageHandle(Progress_AppProgressMessageEvent);
            this.Progress.AppTotalProgressMessageEvent += new AbstractProgress.AppTotalProgressMessageHandler(Progress_AppTotalProgressMessageEvent);
        }

        /// <summary>
        /// 处理整个事件完成的时候触发。
        /// </summary>
        /// <param name="MessID"></param>
        /// <param name="parms"></param>
        private void Progress_AppAllCompleteEvent(string MessID, params object[] parms)
        {
            // Kept so that OnTick can pass the completion parameters to ResultDetailViewModel once the
            // close timer fires.
            completeParms = parms;

            // Setting both bars to ProgramWidth shows them full whatever the last reported
            // percents were.
            CurrentProrgess = ProgramWidth;
            TotalProrgess = ProgramWidth;
            CurrProgressValues = "100%";
            TotalProgressValues = "100%";


            // Runs synchronously on the UI thread and closes only the first MessageView owned by
            // the main window, for example a pending end-transfer dialog.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                WindowCollection OwnWindows = MainViewManage.getInstence().MainWindowObject.OwnedWindows;
                if (OwnWindows != null && OwnWindows.Count > 0)
                {
                    MessageView messageView = null;
                    foreach (object item in OwnWindows)
                    {
                        if (item is MessageView)
                        {
                            messageView = item as MessageView;
                            messageView.Close();
                            break;
                        }
                    }
                }
            }));
            System.Threading.Thread.Sleep(100);

            // Unsubscribing here means events the progress object raises after completion no
            // longer reach this view model.
            Progress.AppAllCompleteEvent -= new AbstractProgress.AppAllCompleteHandle(Progress_AppAllCompleteEvent);
            this.Progress.AppCofirmMessageEvent -= new AbstractProgress.AppCofirmMessageHandle(Progress_AppCofirmMessageEvent);
            this.Progress.AppCompleteEvent -= new AbstractProgress.AppCompleteHandle(Progress_AppCompleteEvent);
            this.Progress.AppErrorMessageEvent -= new AbstractProgress.AppErrorMessageHandle(Progress_AppErrorMessageEvent);
            this.Progress.AppProgressMessageEvent -= new AbstractProgress.AppProgressMessageHandle(Progress_AppProgressMessageEvent);
            this.Progress.AppTotalProgressMessageEvent -= new AbstractProgress.AppTotalProgressMessageHandler(Progress_AppTotalProgressMessageEvent);

            // The interval comes from CloseWindowTimer, so with the default of 1 the dialog closes
            // about one second after completion.
            _timer.Tick += new EventHandler(OnTick);
            _timer.Interval = TimeSpan.FromSeconds(CloseWindowTimer);
            _timer.Start();

            System.GC.Collect();
        }

        /// <summary>
        /// 确认事件
        /// </summary>
        /// <param name="MessID"></param>
        /// <param name="parms"></param>
        private void Progress_AppCofirmMessageEvent(string MessID, params object[] parms)
        {
            // Every confirmation request is answered with true on the UI thread without showing
            // any prompt.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                //直接确定 ，如果是用户主动取消的会不弹出提示框
                Progress.ResetThreadEvent(true);
            }));
        }

        /// <summary>
        /// 单一事件完成的时候，触发
        /// </summary>
        /// <param name="MessID"></param>
        /// <param name="parms"></param>
        private void Progress_AppCompleteEvent(string MessID, ApplicationMode AppMode, string AppKey, bool IsLastDate, params object[] parms)
        {
            try
            {
                #region 界面显示
                /*********************界面交互处理**********************/
                ObservableCollection<AppTransDetailViewModel> LeftOrRightDetail = null;
                //显示从左边到右边或者从右边到左边。
                if (_toOperateDetails == "toLeft")
                {
                    // Any value of _toOperateDetails other than the two checked leaves the target
                    // collection null.
                    LeftOrRightDetail = _applicationVM.LeftAppDetail;
                }
                else if (_toOperateDetails == "toRight")
                {
                    LeftOrRightDetail = _applicationVM.RightAppDetail;
                }

                // The list refresh is skipped when the target key is empty or the app was handled
                // over WiFi.
                if (!string.IsNullOrEmpty(_identify))
                {
                    if (AppMode == ApplicationMode.WiFi)//如果是WiFi 不显示应用和备份View
                    {
                    }
                    else
                    {
                        //拿到当前的IPOD对象
                        IPod ipod = CIPodManager.getInstence().GetCIPodByKey(_identify);
                        //重新加载列表 

                        CalrivioPodLib.Applications.ApplicationEntry findAppEntry = ipod.ApplicationManager
                                 .ParseAppList().Find(a => a.AppKey == AppKey);
                        // The device's app list is parsed again so the entry reflects the state
                        // after the transfer; an app key that is not found changes nothing.
                        if (findAppEntry != null)
                        {
                            bool IsExistApp = false;
                            // The entry is reloaded with its iTunesMetadata.plist data before it
                            // is wrapped in a detail view model for the list.
                            CalrivioPodLib.Applications.ApplicationEntry appEntry = ipod.ApplicationManager.getAppPlist(findAppEntry.AppKey, "iTunesMetadata.plist", findAppEntry);
                            var appDeatil = new AppTransDetailViewModel(appEntry);
                            if (LeftOrRightDetail != null && LeftOrRightDetail.Count() > 0)
                            {
                                // Dispatcher.Invoke blocks until the lambda has run, so the
                                // captured loop index i still points at the matching row when it
                                // is replaced.
                                for (int i = 0; i < LeftOrRightDetail.Count; i++)
                                {
                                    if (LeftOrRightDetail[i].AppKey == AppKey)
                                    {
                                        // A matching row is replaced and selected only while
                                        // Progress.IsSuccess is true; the flag is reset
                                        // afterwards, so a later duplicate key in the same loop is
                                        // only marked as existing.
                                        if (Progress.IsSuccess)
                                        {
                                            Application.Current.Dispatcher.Invoke(new Action(() =>
                                            {
                                                LeftOrRightDetail[i] = appDeatil;
                                                //选中
                                                if (_toOperateDetails == "toLeft")
                                                {
                                                    MainViewManage.getInstence().MainWindowObject.leftAppListView.SelectedItems.Add(appDeatil);
                                                }
                                                else if (_toOperateDetails == "toRight")
                                                {
                                                    MainViewManage.getInstence().MainWindowObject.RightListView.SelectedItems.Add(appDeatil);
                                                }
                                            }));
                                            Progress.IsSuccess = false;
                                        }
                                        IsExistApp = true;
                                    }
                                }
                            }

                            // With no row of the same key, the new entry is appended on the UI
                            // thread and selected in the matching list view.
                            if (!IsExistApp)
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    LeftOrRightDetail.Add(appDeatil);

                                    //选中
                                    if (_toOperateDetails == "toLeft")
                                    {
                                        MainViewManage.getInstence().MainWindowObject.leftAppListView.SelectedItems.Add(appDeatil);
                                    }
                                    else if (_toOperateDetails == "toRight")
                                    {
                                        MainViewManage.getInstence().MainWindowObject.RightListView.SelectedItems.Add(appDeatil);
                                    }
                                }));
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure during the refresh is logged with its stack trace and not rethrown,
                // so the transfer continues.
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
            }
        }

        /// <summary>
        /// 错误信息触发
        /// </summary>
        /// <param name="MessID"></param>
        /// <param name="parms"></param>
        private void Progress_AppErrorMessageEvent(string MessID, params object[] parms)
        {
            // The resource text for MessID is used as a format string when parameters are given;
            // otherwise it is used as it is. The result is only logged and never shown.
            string strMsg = parms != null ?
                 string.Format(AppTransUI.Utilities.LanguageResManager.GetResourceValue(MessID), parms) : AppTransUI.Utilities.LanguageResManager.GetResourceValue(MessID);
            LogMessager.Write(strMsg, LogMessager.LogMessageType.ERROR);
        }

        /// <summary>
        /// 进度触发的事件
        /// </summary>
        /// <param name="percentComplete"></param>
        /// <param name="status"></param>
        private void Progress_AppProgressMessageEvent(int percentComplete, string status, double totalPercent)
        {
            // Example: percentComplete 45 with width 360 gives 45 * 360 / 100 = 162 for the bar
            // and "45%" for the text.
            CurrentProrgess = Math.Round(percentComplete * ProgramWidth / 100, 2);
            CurrProgressValues = Math.Round((double)percentComplete, 2) + "%";
            // Example: totalPercent 62.5 gives a bar value of 225; if 70 was seen earlier, the
            // text stays "70%".
            TotalProrgess = totalPercent * ProgramWidth / 100;
            // _maxTotalPercent keeps the highest total percent seen by this instance, so the total
            // percent text never goes backwards even when totalPercent drops. The total bar on the
            // line above still follows the raw value.
            if (_maxTotalPercent < totalPercent)
            {
                _maxTotalPercent = totalPercent;
            }
            // Math.Round without a mode rounds halves to even, so a maximum of 62.5 shows as
            // "62%".
            TotalProgressValues = Math.Round(_maxTotalPercent, 0) + "%";
            // The status is a resource key and is translated before display.
            ProgressMessage = AppTransUI.Utilities.LanguageResManager.GetResourceValue(status);
        }

        /// <summary>
        /// 当前总进度
        /// </summary>
        /// <param name="progress"></param>
        private void Progress_AppTotalProgressMessageEvent(string messID, params object[] parms)
        {
            var strMsg = "";
            // With parameters the resource text is a format string, and a missing text leaves the
            // message empty; without parameters the raw resource text is shown.
            if (parms != null && parms.Count() > 0)
            {
                string str = AppTransUI.Utilities.LanguageResManager.GetResourceValue(messID);
                if (!string.IsNullOrEmpty(str))
                {
                    strMsg = String.Format(str, parms);
                }
            }
            else
            {
                strMsg = AppTransUI.Utilities.LanguageResManager.GetResourceValue(messID);
            }

            ProgressTotalMessage = strMsg;
        }

        /// <summary>
        /// 超过指定的时间关闭。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTick(object sender, EventArgs e)
        {
            //超过指定的时间关闭。
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The timer is stopped before anything else, so the result dialog opens once per
                // completion.
                _timer.Stop();//先关闭定时器。
                if (this.ProgressViewObject != null)
                {
                    try
                    {
                        // Errors while closing the progress view are ignored so that the result
                        // dialog still opens.
                        this.ProgressViewObject.Close();
                    }
                    catch { }
                    
                    AppTransUI.View.ResultView resultView = new AppTransUI.View.ResultView();
                    // The result dialog is modal to the main window and gets both the stored
                    // completion parameters and the per-item results that the progress object
                    // collected.
                    List<RsultInfoEntity> rsultInfoEntityList = Progress.RsultInfoEntityList;
                    var resultVM = new ResultDetailViewModel(completeParms, rsultInfoEntityList);
                    resultView.DataContext = resultVM;
                    resultView.Owner = MainViewManage.getInstence().MainWindowObject;
                    resultView.ShowDialog();
                }
            }));
        }

        /// <summary>
        /// 设置Fromimg和Toimg的路径
        /// </summary>
        private void SetFromImgAndToImg()
        {
            // Both devices are looked up by key; when the target key finds no device, neither
            // image path is set and both stay empty.
            IPod FromIpod = CIPodManager.getInstence().GetCIPodByKey(_fromIdentify);
            IPod ToIpod = CIPodManager.getInstence().GetCIPodByKey(_identify);
            if (ToIpod != null)
            {
                // For export to the PC or iTunes, the device found by the target key is drawn on
                // the source side.
                if (_operate == OperatingType.toPC)
                {
                    FromImagePath = GetConnectDeviceImagePath(ToIpod);
                    ToImagePath = "/Resources/image/Progress/pc.png";
                }
                else if (_operate == OperatingType.toITUNES)
                {
                    FromImagePath = GetConnectDeviceImagePath(ToIpod);
                    ToImagePath = "/Resources/image/Progress/itunes.png";
                }
                else if (_operate == OperatingType.Import)
                {
                    FromImagePath = "/Resources/image/Progress/pc.png";
                    ToImagePath = GetConnectDeviceImagePath(ToIpod);
                }
                else if (_operate == OperatingType.toDevice)
                {
                    // Only a device-to-device transfer uses the device found by the source key.
                    FromImagePath = GetConnectDeviceImagePath(FromIpod);
                    ToImagePath = GetConnectDeviceImagePath(ToIpod);
                }
            }
        }

        /// <summary>
        /// 根据设备类型获取进度界面的设备图片路径
        /// </summary>
        /// <param name="ipod"></param>
        /// <returns></returns>
        private string GetConnectDeviceImagePath(IPod ipod)
        {
            // iPad, the two iPhone types and iPod touch each map to an image; any other device
            // type gets an empty path.
            if (ipod.DeviceInfo.DeviceType == CalrivioPodLib.IPodDevice.FileSystems.DeviceTypeEnum.AppleIPad)
            {
                return "/Resources/image/Progress/ipad.png";
            }
            else if (ipod.DeviceInfo.DeviceType == CalrivioPodLib.IPodDevice.FileSystems.DeviceTypeEnum.Apple4Iphone ||
                ipod.DeviceInfo.DeviceType == CalrivioPodLib.IPodDevice.FileSystems.DeviceTypeEnum.OldModelAppleIphone2G)
            {
                return "/Resources/image/Progress/iphone.png";
            }
            else if (ipod.DeviceInfo.DeviceType == CalrivioPodLib.IPodDevice.FileSystems.DeviceTypeEnum.AppleIPodTouch)
            {
                return "/Resources/image/Progress/ipod.png";
            }
            return "";
        }

        /// <summary>
        /// 确认后取消传输并关闭进度窗口
        /// </summary>
        private void CloseProgressWindow()
        {
            try
            {
                // The whole confirm, cancel and close sequence runs synchronously on the UI thread
                // through Dispatcher.Invoke.
                Action dele = () =>
                {
                    var MsgString = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_EndTransfer_Confirm");
                    var mesView = new AppTransUI.View.Dialog.MessageView();
                    var mesVM = new MessageViewModel(MsgString, ButtonType.YesNO);
                    mesView.DataContext = mesVM;
                    mesView.Owner = MainViewManage.getInstence().MainWindowObject;
                    mesView.Topmost = true;
                    mesView.ShowDialog();
                    // Only an explicit yes stops the transfer; a no or a closed dialog leaves it
                    // running.
                    if (mesVM.DiaResult == true)
                    {
                        // Cancels the progress object and then waits one second before closing
                        // windows.
                        Progress.SyncCancel();
                        ProgressTotalMessage = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_Progress_EndProgress");
                        //等待线程执行完成。

                        System.Threading.Thread.Sleep(1000);//等待后启动
                        //循环并关闭
                        WindowCollection OwnWindows = MainViewManage.getInstence().MainWindowObject.OwnedWindows;
                        // Only the first AppProgressView owned by the main window is closed.
                        if (OwnWindows != null && OwnWindows.Count > 0)
                        {
                            foreach (object item in OwnWindows)
                            {
                                if (item is AppTransUI.View.Dialog.AppProgressView)
                                {
                                    var progressView = item as AppTransUI.View.Dialog.AppProgressView;
                                    progressView.Close();
                                    break;
                                }
                            }
                        }
                        //提示界面，稍等片刻。。
                        var MsgString2 = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_EndTransfer_Wait");
                        // Afterwards a modal wait message is shown, and this method returns only
                        // when it is dismissed.
                        var mesView2 = new AppTransUI.View.Dialog.MessageView();
                        var mesVM2 = new MessageViewModel(MsgString2);
                        mesView2.DataContext = mesVM2;
                        mesView2.Owner = MainViewManage.getInstence().MainWindowObject;
                        mesView2.Topmost = true;
                        mesView2.ShowDialog();
                    }
                };
                // Exceptions from the dialogs or the cancel are caught and ignored, so the command
                // never throws.
                Application.Current.Dispatcher.Invoke(dele);
            }
            catch (Exception)
            {
            }
        }
    }
}
