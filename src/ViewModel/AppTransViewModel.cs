/*
 * Drives a two-pane window that pairs two connected devices, lists the apps on each side, and
 * copies the selected apps and/or their documents from one device to the other. Events from the
 * shared connection object (connect started, device created, disconnect) update the two slot-state
 * fields and fill DictionaryDevice, which maps each device's serial key to its AppInfoViewModel
 * and records the side it occupies. The bound Visibility, tip and list properties show that state.
 * The commands lead to RefreshDeviceAppInfo and DoTrans, which check registration, device versions
 * and app conflicts before opening a modal progress window. MonitorMethod must run after
 * WindowIntPtr is set, because it subscribes the handlers and starts listening with that handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalrivioPodLib;
using CalrivioPodLib.CPod;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using CalrivioPodLib.Applications;
using AppTransUI.Utilities;
using CalrivioPodLib.Transfer.AppOperate;
using System.Windows.Threading;
using AppTransUI.View.Dialog;
using IPhoneConnector;
using AppTransUI.Properties;
using System.IO;
using System.Collections.ObjectModel;


namespace AppTransUI.ViewModel
{
    /// <summary>
    /// View model behind the main window. Besides the bindable properties it owns the pairing
    /// between device serials and screen sides, so every connect, disconnect and transfer decision
    /// runs through this class.
    /// </summary>
    public class AppTransViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared connection object. MonitorMethod attaches this instance's handlers to its events
        /// and starts its listening, so connect and disconnect events only reach this class after
        /// that call.
        /// </summary>
        private CIPodConnect _conn = CIPodConnect.GetInstance();
        private CIPodManager _maneger = CIPodManager.getInstence();
        /// <summary>
        /// Window handle passed to ListenForDeviceChanges in MonitorMethod. It has to be assigned
        /// by the owning window before MonitorMethod runs, or listening starts with IntPtr.Zero.
        /// </summary>
        public IntPtr WindowIntPtr = IntPtr.Zero;
        /// <summary>
        /// Keyed by the serial string delivered to OnIpodFinished. It holds at most two entries
        /// because OnIpodFinished adds only while Count is below 2, and each value's
        /// DeviceConnectObj tells which pane it fills. DoTrans needs exactly two entries, and
        /// OnMonitorCloseConnected removes an entry when its device is unplugged.
        /// </summary>
        Dictionary<string, AppInfoViewModel> DictionaryDevice = new Dictionary<string, AppInfoViewModel>();
        /// <summary>
        /// Left slot state. OnMonitorConnected sets it to leftconnect when a device starts
        /// connecting on the left, and it becomes leftdisconnect after an unplug or a failed check
        /// in AddDictionary, so a later device can take the left side again.
        /// </summary>
        DeviceConnectType deviceFirstConnect;
        /// <summary>
        /// Right slot state. It follows the same cycle as deviceFirstConnect with rightconnect and
        /// rightdisconnect, and OnMonitorConnected only uses it when the left slot is neither free
        /// nor disconnected.
        /// </summary>
        DeviceConnectType deviceSecondConnect;
        /// <summary>
        /// Bound flag for the transfer buttons. RefreshDeviceAppInfo and OnMonitorCloseConnected
        /// set it to false.
        /// </summary>
        private bool _transBTVisbility;
        /// <summary>
        /// Update checker made in the constructor, which starts an automatic update check through
        /// it.
        /// </summary>
        public UpdateViewModel updateVm;
        /// <summary>
        /// Full path of ConfigReg.ini under the roaming folder, built in the constructor.
        /// CheckCurrVersionIsEnabled reads it on every call and treats an empty path or a missing
        /// file as "not enabled".
        /// </summary>
        string _configPath = "";
        /// <summary>
        /// Like the other properties here, the setter raises OnPropertyChanged with a literal name
        /// that has to match the property name exactly, or bindings stop updating.
        /// </summary>
        public bool TransBTVisbility
        {
            get
            {
                return _transBTVisbility;
            }
            set
            {
                _transBTVisbility = value;
                this.OnPropertyChanged("TransBTVisbility");
            }
        }

        /// <summary>
        /// No initializer, so it starts at the enum's default Visibility.Visible. The constructor
        /// hides it only when the software is registered.
        /// </summary>
        private Visibility _registerButtonVisibility;
        /// <summary>
        /// 注册按钮隐藏与显示
        /// </summary>
        public Visibility RegisterButtonVisibility
        {
            get
            {
                return _registerButtonVisibility;
            }
            set
            {
                _registerButtonVisibility = value;
                this.OnPropertyChanged("RegisterButtonVisibility");
            }
        }

        /// <summary>
        /// Starts Hidden. VisibilityLoad shows it once the left device finishes loading, and
        /// OnMonitorCloseConnected hides it again when that device is unplugged.
        /// </summary>
        private Visibility _leftReloadButtonVisibility = Visibility.Hidden;
        /// <summary>
        /// 重新加载按钮隐藏与显示
        /// </summary>
        public Visibility LeftReloadButtonVisibility
        {
            get
            {
                return _leftReloadButtonVisibility;
            }
            set
            {
                _leftReloadButtonVisibility = value;
                this.OnPropertyChanged("LeftReloadButtonVisibility");
            }
        }

        /// <summary>
        /// Right-side counterpart of the reload button flag. It is shown by VisibilityLoad and
        /// hidden on disconnect.
        /// </summary>
        private Visibility _rightReloadButtonVisibility = Visibility.Hidden;
        /// <summary>
        /// 重新加载按钮隐藏与显示
        /// </summary>
        public Visibility RightReloadButtonVisibility
        {
            get
            {
                return _rightReloadButtonVisibility;
            }
            set
            {
                _rightReloadButtonVisibility = value;
                this.OnPropertyChanged("RightReloadButtonVisibility");
            }
        }

        /// <summary>
        /// Starts at the default Visible until a device begins connecting on the left. DoTrans does
        /// nothing unless this and the right picture are both Hidden.
        /// </summary>
        private Visibility _leftNoConPicVisibility;
        /// <summary>
        /// 左机未连接图片隐藏与显示
        /// </summary>
        public Visibility LeftNoConPicVisibility
        {
            get
            {
                return _leftNoConPicVisibility;
            }
            set
            {
                _leftNoConPicVisibility = value;
                this.OnPropertyChanged("LeftNoConPicVisibility");
            }
        }

        /// <summary>
        /// Right-side "not connected" picture. It is hidden by OnMonitorConnected, shown again on
        /// disconnect or when AddDictionary rejects the device.
        /// </summary>
        private Visibility _rightNoConPicVisibility;
        /// <summary>
        /// 右机未连接图片隐藏与显示
        /// </summary>
        public Visibility RightNoConPicVisibility
        {
            get
            {
                return _rightNoConPicVisibility;
            }
            set
            {
                _rightNoConPicVisibility = value;
                this.OnPropertyChanged("RightNoConPicVisibility");
            }
        }

        /// <summary>
        /// Spinner for the left pane. It is made visible by OnMonitorConnected and
        /// RefreshDeviceAppInfo, and hidden by VisibilityLoad. While it is visible, DoTrans ignores
        /// transfer clicks.
        /// </summary>
        private Visibility _leftLoadVisibility = Visibility.Hidden;
        /// <summary>
        /// 左侧转圈控件隐藏与显示
        /// </summary>
        public Visibility LeftLoadVisibility
        {
            get
            {
                return _leftLoadVisibility;
            }
            set
            {
                _leftLoadVisibility = value;
                this.OnPropertyChanged("LeftLoadVisibility");
            }
        }

        /// <summary>
        /// Right-side spinner, driven the same way as the left one. DoTrans also refuses to run
        /// while it is visible.
        /// </summary>
        private Visibility _rightLoadVisibility = Visibility.Hidden;
        /// <summary>
        /// 右侧转圈控件隐藏与显示
        /// </summary>
        public Visibility RightLoadVisibility
        {
            get
            {
                return _rightLoadVisibility;
            }
            set
            {
                _rightLoadVisibility = value;
                this.OnPropertyChanged("RightLoadVisibility");
            }
        }

        /// <summary>
        /// Defaults to true. DoTrans tests this flag first, then IsCheckedOnlyDocument, and treats
        /// any other state as All. If more than one flag is true, this one wins.
        /// </summary>
        private bool _isCheckedOnlyApp = true;
        /// <summary>
        /// 仅传输App选项
        /// </summary>
        public bool IsCheckedOnlyApp
        {
            get
            {
                return _isCheckedOnlyApp;
            }
            set
            {
                _isCheckedOnlyApp = value;
                this.OnPropertyChanged("IsCheckedOnlyApp");
            }
        }

        /// <summary>
        /// Chosen in DoTrans only when IsCheckedOnlyApp is false. NotRegister rejects it for
        /// unregistered users.
        /// </summary>
        private bool _isCheckedOnlyDocument = false;
        /// <summary>
        /// 仅传文档选项
        /// </summary>
        public bool IsCheckedOnlyDocument
        {
            get
            {
                return _isCheckedOnlyDocument;
            }
            set
            {
                _isCheckedOnlyDocument = value;
                this.OnPropertyChanged("IsCheckedOnlyDocument");
            }
        }

        /// <summary>
        /// DoTrans never reads this flag directly. The All archive type comes from both other flags
        /// being false.
        /// </summary>
        private bool _isCheckedAppAndDocument = false;
        /// <summary>
        /// App和文档一起传输
        /// </summary>
        public bool IsCheckedAppAndDocument
        {
            get
            {
                return _isCheckedAppAndDocument;
            }
            set
            {
                _isCheckedAppAndDocument = value;
                this.OnPropertyChanged("IsCheckedAppAndDocument");
            }
        }

        private string _leftDeviceName = "";
        /// <summary>
        /// 左侧机器名称
        /// </summary>
        public string LeftDeviceName
        {
            get
            {
                return _leftDeviceName;
            }
            set
            {
                _leftDeviceName = value;
                this.OnPropertyChanged("LeftDeviceName");
            }
        }

        private string _rightDeviceName = "";
        /// <summary>
        /// 右侧机器名称
        /// </summary>
        public string RightDeviceName
        {
            get
            {
                return _rightDeviceName;
            }
            set
            {
                _rightDeviceName = value;
                this.OnPropertyChanged("RightDeviceName");
            }
        }

        /// <summary>
        /// Shows the left connection state text first, then the device name once AddDictionary
        /// accepts the device.
        /// </summary>
        private string _leftMessageTips = "";
        /// <summary>
        /// 左侧消息提示语
        /// </summary>
        public string LeftMessageTips
        {
            get
            {
                return _leftMessageTips;
            }
            set
            {
                _leftMessageTips = value;
                this.OnPropertyChanged("LeftMessageTips");
            }
        }

        /// <summary>
        /// Right-side counterpart of LeftMessageTips, set from the same resource keys and from the
        /// device name.
        /// </summary>
        private string _rightMessageTips = "";
        /// <summary>
        /// 右侧消息提示语
        /// </summary>
        public string RightMessageTips
        {
            get
            {
                return _rightMessageTips;
            }
            set
            {
                _rightMessageTips = value;
                this.OnPropertyChanged("RightMessageTips");
            }
        }

        /// <summary>
        /// Left app list. It is not assigned in this class, but DoTrans reads checked items and
        /// AppKey values from it, and OnMonitorCloseConnected clears it on the UI thread.
        /// </summary>
        private ObservableCollection<AppTransDetailViewModel> _leftAppDetail;
        /// <summary>
        /// 左侧App列表
        /// </summary>
        public ObservableCollection<AppTransDetailViewModel> LeftAppDetail
        {
            get
            {
                return _leftAppDetail;
            }
            set
            {
                _leftAppDetail = value;
                this.OnPropertyChanged("LeftAppDetail");
            }
        }

        /// <summary>
        /// Right app list. It is used as the transfer source for toLeft and as the conflict target
        /// for toRight.
        /// </summary>
        private ObservableCollection<AppTransDetailViewModel> _rightAppDetail;
        /// <summary>
        /// 右侧App列表
        /// </summary>
        public ObservableCollection<AppTransDetailViewModel> RightAppDetail
        {
            get
            {
                return _rightAppDetail;
            }
            set
            {
                _rightAppDetail = value;
                this.OnPropertyChanged("RightAppDetail");
            }
        }

        /// <summary>
        /// Every read of the getter builds a new RelayCommand that refreshes the left pane. The
        /// value kept by the setter is not what the getter hands out.
        /// </summary>
        private ICommand _leftRefreshCommand;
        /// <summary>
        /// 左侧刷新命令
        /// </summary>
        public ICommand LeftRefreshCommand
        {
            get
            {
                return new RelayCommand(param => RefreshDeviceAppInfo(DeviceConnectType.leftconnect));
            }
            set
            {
                _leftRefreshCommand = value;
                this.OnPropertyChanged("LeftRefreshCommand");
            }
        }

        /// <summary>
        /// Builds a command that refreshes only the right pane through RefreshDeviceAppInfo.
        /// </summary>
        private ICommand _rightRefreshCommand;
        /// <summary>
        /// 右侧刷新命令
        /// </summary>
        public ICommand RightRefreshCommand
        {
            get
            {
                return new RelayCommand(param => RefreshDeviceAppInfo(DeviceConnectType.rightconnect));
            }
            set
            {
                _rightRefreshCommand = value;
                this.OnPropertyChanged("RightRefreshCommand");
            }
        }

        /// <summary>
        /// Copies the apps checked in the left list to the right device. The direction string must
        /// be exactly "toRight", because DoTrans compares it literally.
        /// </summary>
        private ICommand _moveToRight;
        /// <summary>
        /// 转移到右侧命令
        /// </summary>
        public ICommand MoveToRight
        {
            get
            {
                return new RelayCommand(Param => DoTrans("toRight"));
            }
            set
            {
                _moveToRight = value;
                this.OnPropertyChanged("MoveToRight");
            }
        }

        /// <summary>
        /// Copies the apps checked in the right list to the left device through DoTrans("toLeft").
        /// </summary>
        private ICommand _moveToLeft;
        /// <summary>
        /// 转移到左侧命令
        /// </summary>
        public ICommand MoveToLeft
        {
            get
            {
                return new RelayCommand(Param => DoTrans("toLeft"));
            }
            set
            {
                _moveToLeft = value;
                this.OnPropertyChanged("MoveToLeft");
            }
        }

        /// <summary>
        /// The three radio commands pass a style name to NotRegister. That name is also the value
        /// GetUserConfigInfo expects back from Settings, so the strings must match in both places.
        /// </summary>
        private ICommand _onlyAppRadio;
        /// <summary>
        /// 仅传输应用
        /// </summary>
        public ICommand OnlyAppRadio
        {
            get
            {
                return new RelayCommand(Param => NotRegister("OnlyApp"));
            }
            set
            {
                _onlyAppRadio = value;
            }
        }

        private ICommand _onlyDocumentsRadio;
        /// <summary>
        /// 仅传输文档
        /// </summary>
        public ICommand OnlyDocumentsRadio
        {
            get
            {
                return new RelayCommand(Param => NotRegister("OnlyDocuments"));
            }
            set
            {
                _onlyDocumentsRadio = value;
            }
        }

        private ICommand _appDocumentsRadio;
        /// <summary>
        /// App+文档一起传输
        /// </summary>
        public ICommand AppDocumentsRadio
        {
            get
            {
                return new RelayCommand(Param => NotRegister("AppDocuments"));
            }
            set
            {
                _appDocumentsRadio = value;
            }
        }

        /// <summary>
        /// Manual update check. It uses a fresh UpdateViewModel, not the updateVm field.
        /// </summary>
        private ICommand _checkUpdateCommand;
        /// <summary>
        /// 检查更新
        /// </summary>
        public ICommand CheckUpdateCommand
        {
            get
            {
                return new RelayCommand(param => CheckUpdateInfo());
            }
            set
            {
                _checkUpdateCommand = value;
            }
        }

        /// <summary>
        /// Sets up the initial UI state, restores the saved transfer style and starts the automatic
        /// update check. Device monitoring does not start here; MonitorMethod does that later.
        /// </summary>
        public AppTransViewModel()
        {
            ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
            // RegisterButtonVisibility starts Visible, so unregistered users keep the register
            // button.
            if (sInfo.IsRegister)
            {
                RegisterButtonVisibility = Visibility.Hidden;
            }
           
            // Both panes start with the "not connected" text until OnMonitorConnected changes it.
            LeftMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
            RightMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
            GetUserConfigInfo();
            // The config path is built after GetUserConfigInfo, which does not use it.
            // CheckCurrVersionIsEnabled needs it before any device event arrives.
            _configPath = System.IO.Path.Combine(CommonTool.GetRoamingCatalogue(), "calriVioConfig\\ConfigReg.ini");

            //获取程序更新点
            if (updateVm == null)
            {
                updateVm = new UpdateViewModel();
            }
            // The automatic check runs only while updateVm.updateFrm is still null.
            if (updateVm.updateFrm == null)
            {
                updateVm.AutoGetSoftwareUpdateInfo();
            }
        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="transLeftOrRight">转移目标（toLeft、toRight）</param>
        private void DoTrans(string transLeftOrRight)
        {
            // The transfer only proceeds when both panes show a device (no-connection pictures
            // hidden) and neither is still loading. Otherwise the click is ignored with no
            // message.
            if (((LeftNoConPicVisibility == Visibility.Hidden) && (RightNoConPicVisibility == Visibility.Hidden))
            && ((LeftLoadVisibility == Visibility.Hidden) && (RightLoadVisibility == Visibility.Hidden)))
            {
                // Exactly two devices are required, one per side. With one device, the click does
                // nothing.
                if (DictionaryDevice != null && DictionaryDevice.Count == 2)
                {
                    string leftDeviceSerialNumber = null;
                    string rightDeviceSerialNumber = null;
                    // Recovers which serial key belongs to each side. The direction checks below
                    // depend on this mapping, not on the order of the dictionary.
                    foreach (KeyValuePair<string, AppInfoViewModel> deviceKVP in DictionaryDevice)
                    {
                        AppInfoViewModel app = deviceKVP.Value;
                        if (app.DeviceConnectObj == DeviceConnectType.leftconnect)
                        {
                            //序列号连接信息保存
                            leftDeviceSerialNumber = deviceKVP.Key;
                        }
                        else if (app.DeviceConnectObj == DeviceConnectType.rightconnect)
                        {
                            //序列号连接信息保存
                            rightDeviceSerialNumber = deviceKVP.Key;
                        }
                    }

                    // Both devices are looked up in the shared manager by serial key. Their
                    // DeviceInfo.Version strings are used by the support checks that follow.
                    IPod leftIPod = CIPodManager.getInstence().GetCIPodByKey(leftDeviceSerialNumber);
                    IPod rightIPod = CIPodManager.getInstence().GetCIPodByKey(rightDeviceSerialNumber);
                    IPod isSupportedIPod = null;
                    // Picks the first device in the manager whose version string is exactly "8.3".
                    // For example, devices reporting "9.0" and "8.3" select the second one, while
                    // "8.3.0" does not match this string test.
                    List<IPod> ipodLst = CIPodManager.getInstence().GetAllCIPod();
                    foreach (IPod ip in ipodLst)
                    {
                        if (ip.DeviceInfo.Version == "8.3")
                        {
                            isSupportedIPod = ip;
                            break;
                        }
                    }

                    // With no exact "8.3" match, the right device is used for the Version
                    // comparison below.
                    if (isSupportedIPod == null)
                    {
                        isSupportedIPod = rightIPod;
                    }

                    //转移程序中的弹出消息 Not for Resale
                    string productName = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence().ProductName;
                    // new Version("8.3.0") is not equal to new Version("8.3"), because their build
                    // parts differ (0 against undefined). So the notice at 528 needs a value that
                    // parses to exactly 8.3.
                    Version rightVersion = new Version(isSupportedIPod.DeviceInfo.Version);
                    Version checkVersion = new Version("8.3");
                    string tempStr = string.Format(LanguageResManager.GetResourceValue("application_id_7"), productName);

                    // Informational notice formatted with the product name. After the user closes
                    // it, the method carries on with the transfer.
                    if (rightVersion == checkVersion)
                    {
                        View.Dialog.MessageView msgView = new View.Dialog.MessageView();
                        MessageViewModel msgVm = new MessageViewModel(tempStr, ButtonType.Ok);
                        msgView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                        msgView.DataContext = msgVm;
                        msgView.Topmost = true;
                        msgView.ShowDialog();
                    }

                    // If either device's version fails CheckSoftwareSupportIOS, the transfer
                    // stops. The message is queued with BeginInvoke, so it appears after this
                    // command handler has returned.
                    if (ToolsHelper.RegisterInfo.SoftwareInfo.getInstence().CheckSoftwareSupportIOS(leftIPod.DeviceInfo.Version) == false ||
                        (ToolsHelper.RegisterInfo.SoftwareInfo.getInstence().CheckSoftwareSupportIOS(rightIPod.DeviceInfo.Version) == false))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            View.Dialog.MessageView msgView = new View.Dialog.MessageView();
                            MessageViewModel msgVm = new MessageViewModel(AppTransUI.Utilities.LanguageResManager.GetResourceValue("MSG_ios_NotSupported"), ButtonType.Ok);
                            msgView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                            msgView.DataContext = msgVm;
                            msgView.Topmost = true;
                            msgView.ShowDialog();
                            // This return only ends the queued lambda. The return after it ends
                            // DoTrans.
                            return;
                        }));
                        return;
                    }

                    // Maps the option flags to an archive type in priority order: OnlyApp, then
                    // OnlyDocument, then All. arType can still change from Document to All further
                    // down.
                    ArchiveTypeEnum arType;
                    if (IsCheckedOnlyApp)
                    {
                        arType = ArchiveTypeEnum.App;
                    }
                    else if (IsCheckedOnlyDocument)
                    {
                        arType = ArchiveTypeEnum.Document;
                    }
                    else
                    {
                        arType = ArchiveTypeEnum.All;
                    }

                    string newPairSeriaNum = null;
                    string initPairSerialNum = null;
                    ObservableCollection<AppTransDetailViewModel> _listForSameAppAppToCover = null;
                    ObservableCollection<AppTransDetailViewModel> _listForInstallApp = null;

                    // Sets up the direction. newPairSeriaNum and _listForSameAppAppToCover are the
                    // source serial and list, and initPairSerialNum and _listForInstallApp are the
                    // target. For toLeft the source is the right device and the target is the left
                    // device.
                    if (transLeftOrRight == "toLeft")
                    {
                        newPairSeriaNum = rightDeviceSerialNumber;
                        initPairSerialNum = leftDeviceSerialNumber;
                        _listForSameAppAppToCover = RightAppDetail;
                        _listForInstallApp = LeftAppDetail;
                    }
                    else if (transLeftOrRight == "toRight")
                    {
                        newPairSeriaNum = leftDeviceSerialNumber;
                        initPairSerialNum = rightDeviceSerialNumber;
                        _listForSameAppAppToCover = LeftAppDetail;
                        _listForInstallApp = RightAppDetail;
                    }

                    // Only the items checked in the source list are candidates. This list is
                    // narrowed or cleared by the conflict dialogs below, and whatever remains at
                    // 770 is what gets sent.
                    List<AppTransDetailViewModel> _isSelectedApp = (from p in _listForSameAppAppToCover
                                                                    where p.IsChecked
                                                                    select p).ToList();

                    // With nothing checked, the message names the side that lacks a selection (the
                    // right side for toLeft), and the method returns.
                    if (_isSelectedApp == null || _isSelectedApp.Count() == 0)
                    {
                        string tempStr_NoApp = "";
                        if (transLeftOrRight == "toLeft")
                        {
                            tempStr_NoApp = LanguageResManager.GetResourceValue("MSG_ReadyToTrans_NoAppRight");
                        }
                        else if (transLeftOrRight == "toRight")
                        {
                            tempStr_NoApp = LanguageResManager.GetResourceValue("MSG_ReadyToTrans_NoAppLeft");
                        }

                        var noAppView = new AppTransUI.View.Dialog.MessageView();
                        var noAppModel = new MessageViewModel(tempStr_NoApp, ButtonType.Ok);
                        noAppView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                        noAppView.DataContext = noAppModel;
                        noAppView.Topmost = true;
                        noAppView.ShowDialog();
                        return;
                    }

                    //检查注册状态
                    if (_isSelectedApp != null && _isSelectedApp.Count() > 0)
                    {
                        ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
                        // Unregistered users always see the registration notice. The transfer
                        // still continues afterwards if exactly one app is selected.
                        if (!sInfo.IsRegister)
                        {
                            string tempStr_CheckRegister = LanguageResManager.GetResourceValue("MSG_ReadyToTrans_NeedRegister");
                            var checkRegView = new AppTransUI.View.Dialog.MessageView();
                            var checkRegModel = new MessageViewModel(tempStr_CheckRegister, ButtonType.Ok);
                            checkRegView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                            checkRegView.DataContext = checkRegModel;
                            checkRegView.Topmost = true;
                            checkRegView.ShowDialog();
                        }

                        // Example: an unregistered user with three apps checked sees the notice
                        // and nothing else happens. With one app checked, the notice is followed
                        // by the normal transfer.
                        if (sInfo.IsRegister || (!sInfo.IsRegister && _isSelectedApp.Count() == 1))
                        {
                            //无与目标设备完全重复的文件
                            if (_listForInstallApp == null || _listForInstallApp.Count() == 0)
                            {
                                if (arType == ArchiveTypeEnum.Document)
                                {
                                    string tempStr_NoAppInstalled = LanguageResManager.GetResourceValue("MSG_ReadyToTrans_NoAppExitForDocment");
                                    var appresultNo = new AppTransUI.View.Dialog.MessageView();
                                    var resultNo = new MessageViewModel(tempStr_NoAppInstalled, ButtonType.Ok);
                                    appresultNo.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                                    appresultNo.DataContext = resultNo;
                                    appresultNo.Topmost = true;
                                    appresultNo.ShowDialog();
                                    _isSelectedApp.Clear();
                                }
                            }
                            else
                            {
                                if (_listForInstallApp != null && _listForInstallApp.Count() > 0)
                                {
                                    // Collects the checked source items whose AppKey also appears
                                    // on the target. A key listed twice on the target adds the
                                    // same source item twice.
                                    ObservableCollection<AppTransDetailViewModel> appToCover = new ObservableCollection<AppTransDetailViewModel>();

                                    foreach (var item_initPair in _isSelectedApp)
                                    {
                                        foreach (var item_exitedPair in _listForInstallApp)
                                        {
                                            if (item_initPair.AppKey == item_exitedPair.AppKey)
                                            {
                                                appToCover.Add(item_initPair);
                                            }
                                        }
                                    }

                                    // No checked app exists on the target. In Document mode the
                                    // whole selection is dropped after the message. Other modes
                                    // continue without any conflict dialogs.
                                    if (appToCover == null || appToCover.Count() == 0)
                                    {
                                        if (arType == ArchiveTypeEnum.Document)
                                        {
                                            string tempStr_NoAppExistedForDocuments = LanguageResManager.GetResourceValue("MSG_ReadyToTrans_NoAppExitForDocment");
                                            var appresultExsitNo = new AppTransUI.View.Dialog.MessageView();
                                            var resultNo = new MessageViewModel(tempStr_NoAppExistedForDocuments, ButtonType.Ok);
                                            appresultExsitNo.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                                            appresultExsitNo.DataContext = resultNo;
                                            appresultExsitNo.Topmost = true;
                                            appresultExsitNo.ShowDialog();
                                            _isSelectedApp.Clear();
                                        }
                                    }

                                    // Document mode where only some selected apps exist on the
                                    // target switches this transfer to All. For example, three
                                    // selected with one already on the target gives All. If all
                                    // three exist on the target, it stays Document.
                                    if (appToCover != null && appToCover.Count() > 0 && arType == ArchiveTypeEnum.Document
                                        && _isSelectedApp.Count() > appToCover.Count())
                                    {
                                        arType = ArchiveTypeEnum.All;
                                    }

                                    // With a single conflict, a Yes/No dialog is shown. The
                                    // wording depends on CompareAppVersion: a source of 2.1
                                    // against an installed 2.0 gives the upgrade text, 1.9 gives
                                    // the downgrade text, and equal or unreadable versions give
                                    // the plain "exists" text.
                                    if (appToCover != null && appToCover.Count() == 1)
                                    {
                                        string tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Exist"), appToCover[0].AppName);

                                        // First() cannot throw here, because appToCover only holds
                                        // items whose AppKey was found in _listForInstallApp.
                                        AppTransDetailViewModel _appExitmodel = _listForInstallApp.Where(p => p.AppKey == appToCover[0].AppKey).First();
                                        if (CompareAppVersion(appToCover[0].AppVersion, _appExitmodel.AppVersion) > 0)
                                        {
                                            tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Upgrade"), appToCover[0].AppName);
                                        }
                                        else if (CompareAppVersion(appToCover[0].AppVersion, _appExitmodel.AppVersion) < 0)
                                        {
                                            tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Downgrade"), appToCover[0].AppName);
                                        }

                                        AppTransUI.View.Dialog.MessageView view_exitApp = new AppTransUI.View.Dialog.MessageView();
                                        MessageViewModel model_exitApp = new MessageViewModel(tempStr_AppExisted, ButtonType.YesNO);
                                        view_exitApp.DataContext = model_exitApp;
                                        view_exitApp.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                                        view_exitApp.Topmost = true;
                                        view_exitApp.ShowDialog();
                                        // The dialog results are read as a pair. DiaResult false
                                        // with AllResult true drops only this app, both false
                                        // clears the whole selection and so cancels the transfer
                                        // at 770, and any other pair keeps the app.
                                        bool? do_exitApp = model_exitApp.DiaResult;
                                        bool? do_allRes = model_exitApp.AllResult;
                                        if (do_exitApp == false && do_allRes == true)
                                        {
                                            _isSelectedApp.Remove(appToCover[0]);
                                        }
                                        else if (do_exitApp == false && do_allRes == false)
                                        {
                                            _isSelectedApp.Clear();
                                        }

                                    }
                                    else if (appToCover != null && appToCover.Count() > 1)
                                    {
                                        // With several conflicts, one three-way dialog is shown
                                        // per conflicting app, in selection order. Removing from
                                        // _isSelectedApp is fine here because the loop walks
                                        // appToCover.
                                        foreach (var item_app in appToCover)
                                        {
                                            // The device count is checked again for each conflict.
                                            // If an entry has been removed in the meantime, for
                                            // example by OnMonitorCloseConnected, the remaining
                                            // conflicts get no dialog and stay selected.
                                            if (DictionaryDevice != null && DictionaryDevice.Count() == 2)
                                            {
                                                string tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Exist"), item_app.AppName);

                                                AppTransDetailViewModel appExitmodel = _listForInstallApp.Where(p => p.AppKey == item_app.AppKey).First();
                                                if (CompareAppVersion(item_app.AppVersion, appExitmodel.AppVersion) > 0)
                                                {
                                                    tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Upgrade"), item_app.AppName);
                                                }
                                                else if (CompareAppVersion(item_app.AppVersion, appExitmodel.AppVersion) < 0)
                                                {
                                                    tempStr_AppExisted = string.Format(LanguageResManager.GetResourceValue("MSG_ReadyToTrans_Downgrade"), item_app.AppName);
                                                }

                                                AppTransUI.View.Dialog.MessageView view_exitApp = new AppTransUI.View.Dialog.MessageView();
                                                MessageViewModel model_exitApp = new MessageViewModel(tempStr_AppExisted, ButtonType.YesAllYesNo);
                                                view_exitApp.DataContext = model_exitApp;
                                                view_exitApp.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                                                view_exitApp.Topmost = true;
                                                view_exitApp.ShowDialog();
                                                bool? do_exitApp = model_exitApp.DiaResult;
                                                bool? do_allRes = model_exitApp.AllResult;

                                                // Both results true stops asking and keeps every
                                                // remaining conflict. For example, with three
                                                // conflicts answered this way on the first dialog,
                                                // all three are transferred.
                                                if (do_allRes == true && do_exitApp == true)
                                                {
                                                    break;
                                                }
                                                else if (do_exitApp == false && do_allRes == true)
                                                {
                                                    _isSelectedApp.Remove(item_app);
                                                }
                                                else if (do_exitApp == false && do_allRes == false)
                                                {
                                                    _isSelectedApp.Clear();
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    appToCover.Clear();
                                }
                            }

                            // The final gate needs something still selected and both devices still
                            // present. A disconnect during any earlier dialog makes this fail
                            // silently.
                            if (_isSelectedApp != null && _isSelectedApp.Count() > 0 && DictionaryDevice != null && DictionaryDevice.Count() == 2)
                            {
                                // Only the underlying _applicationEntry of each row is passed to
                                // the installer, not the row view models.
                                List<ApplicationEntry> _sendList = new List<ApplicationEntry>();
                                foreach (var item in _isSelectedApp)
                                {
                                    _sendList.Add(item._applicationEntry);
                                }

                                // The progress job gets the source serial first, then the target
                                // serial, the entries and the possibly adjusted archive type.
                                AbstractProgress progress = new AppBetweenPodInstall(newPairSeriaNum, initPairSerialNum, _sendList, arType);
                                AppProgressView _AppProgressView = new AppProgressView();
                                AppProgressViewModel AppProgVm = null;
                                // The direction string is passed on to the progress view model
                                // together with this view model as its owner.
                                if (transLeftOrRight == "toLeft")
                                {
                                    AppProgVm = new AppProgressViewModel(progress, this, OperatingType.toDevice, newPairSeriaNum, initPairSerialNum, _AppProgressView, "toLeft");
                                }
                                else
                                {
                                    AppProgVm = new AppProgressViewModel(progress, this, OperatingType.toDevice, newPairSeriaNum, initPairSerialNum, _AppProgressView, "toRight");
                                }
                                _AppProgressView.DataContext = AppProgVm;
                                _AppProgressView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                                // The selection in the receiving ListView is cleared before the
                                // modal progress window opens, which then selects the apps that
                                // arrive there.
                                if (transLeftOrRight == "toLeft")
                                {
                                    AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject.leftAppListView.SelectedItems.Clear();
                                }
                                else if (transLeftOrRight == "toRight")
                                {
                                    AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject.RightListView.SelectedItems.Clear();
                                }

                                // Blocks until the progress window closes. DoTrans keeps no state
                                // of its own after this point.
                                _AppProgressView.ShowDialog();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 比较两个应用版本，只看开头的数字部分："1.0b" 按 1.0，"3" 按 3.0；无法读出时视为相同
        /// </summary>
        private static int CompareAppVersion(string version, string otherVersion)
        {
            // Example: "2.1.3" against "2.1" parses to 2.1.3 and 2.1. The build part 3 beats the
            // undefined build, so the result is positive and DoTrans shows the upgrade text.
            Version left, right;
            if (Version.TryParse(LeadingVersion(version), out left) && Version.TryParse(LeadingVersion(otherVersion), out right))
            {
                return left.CompareTo(right);
            }
            // If either side is null, has no leading digits, or has a part too large for Version,
            // the result is 0 and the plain "exists" message is used.
            return 0;
        }

        private static string LeadingVersion(string version)
        {
            string digits = System.Text.RegularExpressions.Regex.Match(version ?? "", @"^\d+(\.\d+){0,3}").Value;
            // Version.TryParse needs at least two parts, so a bare number gets ".0": "12" becomes
            // "12.0". An empty match becomes ".0", which then fails to parse.
            return digits.Contains(".") ? digits : digits + ".0";
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void RefreshDeviceAppInfo(DeviceConnectType devicetype)
        {
            // The refresh needs at least one known device. With none, the command does nothing and
            // no spinner appears.
            if (DictionaryDevice != null && DictionaryDevice.Count > 0)
            {
                // Hides the transfer buttons and shows the spinner for the requested side before
                // reloading. VisibilityLoad hides the spinner again.
                TransBTVisbility = false;
                if (DeviceConnectType.leftconnect == devicetype)
                {
                    LeftLoadVisibility = Visibility.Visible;
                }
                else
                {
                    RightLoadVisibility = Visibility.Visible;
                }
                // Only the first entry bound to the requested side is refreshed. The side is
                // passed along so the loaded list lands in the matching pane.
                foreach (KeyValuePair<string, AppInfoViewModel> item in DictionaryDevice)
                {
                    var aIV = item.Value;
                    if (aIV.DeviceConnectObj == devicetype)
                    {

                        aIV.RefreshAppInfo(devicetype);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏显示转圈控件
        /// </summary>
        /// <param name="devicetype"></param>
        public void VisibilityLoad(DeviceConnectType devicetype)
        {
            // When Application.Current is null, nothing is changed.
            if (Application.Current != null)
            {
                Dispatcher dp = Application.Current.Dispatcher;
                dp.Invoke(new Action(() => 
                {
                    if (DeviceConnectType.leftconnect == devicetype)
                    {
                        LeftLoadVisibility = Visibility.Hidden;
                        LeftReloadButtonVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RightLoadVisibility = Visibility.Hidden;
                        RightReloadButtonVisibility = Visibility.Visible;
                    }
                }));
            }
        }

        /// <summary>
        /// 开启监听设备的方法
        /// </summary>
        public void MonitorMethod()
        {
            ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
            if (ToolsHelper.Tool.CommonTools.CheckiTunesInstall())
            {
                if (this.CheckDllSigners())
                {
                    if (sInfo.CheckiTunesIsSupportedBySoftware() == true)
                    {
                        CheckiTunesBackup();
                        bool isCurrVersionEnabled = CheckCurrVersionIsEnabled();
                        if (isCurrVersionEnabled == true)
                        {
                            // Handlers are attached before ConnectedAllIPod, so devices that are
                            // already plugged in raise events that this class receives.
                            _conn.OnIPodConnected += new CIPodConnect.DeviceConnectedHandler(OnMonitorConnected);
                            _conn.OnIPodDisconnected += new CIPodConnect.DeviceDisconnectedHandlder(OnMonitorCloseConnected);
                            _conn.OnIPodCreatedFinished += new CIPodConnect.IPodCreatedFinishedEventHander(OnIpodFinished);
                            IPhoneConnectionListener.OpenServiceFaildEvent += new IPhoneConnectionListener.OpenServiceFaildHandler(OnOpenServiceFaild);
                            IPhoneConnectionListener.FailToConnect += new IPhoneConnectionListener.FailToConnectHandler(OnFailToConnect);
                            _conn.ConnectedAllIPod(); //开启线程处理已经连接上设备  
                            // Uses WindowIntPtr, which must already hold the main window handle.
                            // StartListen comes last, after the handlers and the handle are in
                            // place.
                            _conn.ListenForDeviceChanges(WindowIntPtr);
                            _conn.StartListen();//开启监听设备插拔功能
                        }
                        else
                        {
                            string tipsMsg = LanguageResManager.GetResourceValue("MSG_NoEnable_Tips");
                            AppTransUI.View.Dialog.MessageView DelMsgView = new AppTransUI.View.Dialog.MessageView();
                            MessageViewModel DelModelView = new MessageViewModel(tipsMsg, ButtonType.Ok);
                            DelMsgView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                            DelMsgView.DataContext = DelModelView;
                            DelMsgView.Topmost = true;
                            DelMsgView.ShowDialog();
                            if (Application.Current != null)
                            {
                                // A disabled version ends the application once the user closes the
                                // message.
                                Application.Current.Shutdown();
                            }
                        }
                    }
                    else
                    {
                        // The three DownloadiTunesView branches differ only in the type passed in:
                        // NeedUpdate, Phishing (a signature check failed) or NoInstall.
                        DownloadiTunesView view_NeedUpdate = new DownloadiTunesView(DowniTunesType.NeedUpdate);
                        view_NeedUpdate.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                        view_NeedUpdate.ShowDialog();
                    }
                }
                else
                {
                    DownloadiTunesView view_PhishingStruct = new DownloadiTunesView(DowniTunesType.Phishing);
                    view_PhishingStruct.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                    view_PhishingStruct.ShowDialog();
                }
            }
            else
            {
                DownloadiTunesView view_NoInstall = new DownloadiTunesView(DowniTunesType.NoInstall);
                view_NoInstall.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                view_NoInstall.ShowDialog();
            }
        }

        // 修约版本库存放的key: CleanMaxVersion
        // 检查当前版本是否被允许使用
        // 配置文件不存在 => 返回false
        // 当配置文件中的CleanMaxVersion != null && 当前版本号 < CleanMaxVersion  =>则函数返回false
        private bool CheckCurrVersionIsEnabled()
        {
            // Reads CleanMaxVersion from the section named after the application, with a
            // 300-character buffer. Example: CleanMaxVersion "2.0.0" with the program at "1.9.5"
            // gives false, and at "2.0.0" gives true. A missing or empty key also gives true.
            bool rlt = true;

            if (string.IsNullOrEmpty(_configPath) == false)
            {
                if (File.Exists(_configPath) == true)
                {
                    ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
                    string section = sInfo.ProgramBaseInfo.AppName.ToString();
                    StringBuilder recvsb = new StringBuilder();
                    ToolsHelper.Tool.Win32API.GetPrivateProfileString(section, "CleanMaxVersion", null, recvsb, 300, _configPath);
                    if (recvsb != null && string.IsNullOrEmpty(recvsb.ToString()) == false)
                    {
                        string appCVersion = recvsb.ToString();
                        // Both strings go straight into the Version constructor, so the stored
                        // value and AppVersion need to be in dotted numeric form.
                        Version oldVer = new Version(appCVersion);
                        ToolsHelper.RegisterInfo.SoftwareInfo sp = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
                        string saveV = sp.ProgramBaseInfo.AppVersion;
                        Version newVer = new Version(saveV);
                        if (newVer < oldVer)
                        {
                            // 版本不允许使用
                            rlt = false;

                        }
                        else
                        {
                            rlt = true;
                        }
                    }
                    else
                    {
                        rlt = true;
                    }
                }
                else
                {
                    rlt = false;
                }
            }
            else
            {
                rlt = false;
            }
            return rlt;
        }

        /// <summary>
        /// 连接得到设备的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMonitorConnected(object sender, EventArgs e)
        {
            // The version gate is read again from the config file on every connect event. When it
            // returns false, the event is ignored.
            bool rlt = CheckCurrVersionIsEnabled();
            if (sender != null)
            {
                if (rlt == true)
                {
                    // The left slot is tried first. It is taken if it is free or its device was
                    // unplugged, so after a left unplug the next device goes left even when the
                    // right slot is free.
                    if (deviceFirstConnect == DeviceConnectType.noconnect)
                    {
                        deviceFirstConnect = DeviceConnectType.leftconnect;
                        LeftLoadVisibility = Visibility.Visible;
                        LeftNoConPicVisibility = Visibility.Hidden;
                        LeftMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_Connecting");
                    }
                    else if (deviceFirstConnect == DeviceConnectType.leftdisconnect)//如果是断开状态,得到一个引用,赋值成合格可连接状态,重新连接设备
                    {
                        deviceFirstConnect = DeviceConnectType.leftconnect;
                        LeftLoadVisibility = Visibility.Visible;
                        LeftNoConPicVisibility = Visibility.Hidden;
                        LeftMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_Connecting");
                    }
                    else if (deviceSecondConnect == DeviceConnectType.noconnect)
                    {
                        deviceSecondConnect = DeviceConnectType.rightconnect;
                        RightLoadVisibility = Visibility.Visible;
                        RightNoConPicVisibility = Visibility.Hidden;
                        RightMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_Connecting");
                    }
                    else if (deviceSecondConnect == DeviceConnectType.rightdisconnect)//如果是断开状态,得到一个引用,赋值成合格可连接状态,重新连接设备
                    {
                        deviceSecondConnect = DeviceConnectType.rightconnect;
                        RightLoadVisibility = Visibility.Visible;
                        RightNoConPicVisibility = Visibility.Hidden;
                        RightMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_Connecting");
                    }
                }
            }
        }

        /// <summary>
        /// Handles the listener's open-service failure. The message is marshalled to the UI thread
        /// with BeginInvoke, and SelfDll picks which of two resource texts appears.
        /// </summary>
        private void OnOpenServiceFaild()
        {
            ToolsHelper.RegisterInfo.SoftwareInfo si = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
            if (si.SelfDll)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    bool? result = false;
                    // This dialog is built with the true argument and has no Owner. If the user
                    // confirms, DownFullVersionUrl is opened through Process.Start.
                    View.Dialog.MessageView msgView = new View.Dialog.MessageView(true);
                    string tipsMsg = LanguageResManager.GetResourceValue("MSG_OpenService_Faild");
                    MessageViewModel msgVm = new MessageViewModel(tipsMsg, ButtonType.Ok);
                    msgView.DataContext = msgVm;
                    msgView.Topmost = true;
                    msgView.ShowDialog();
                    result = msgVm.DiaResult;
                    if (result == true)
                    {
                        Model.Entity.UrlEntity urlEntity = new Model.Entity.UrlEntity();
                        System.Diagnostics.Process.Start(urlEntity.DownFullVersionUrl);
                    }
                    return;
                }));
                
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AppTransUI.View.Dialog.MessageView view = new AppTransUI.View.Dialog.MessageView();
                    string tipsMsg = LanguageResManager.GetResourceValue("MSG_OpenService_FaildA");
                    MessageViewModel vm = new MessageViewModel(tipsMsg, ButtonType.Ok);
                    view.DataContext = vm;
                    view.Topmost = true;
                    view.ShowDialog();

                    return;
                }));
            }
        }

        /// <summary>
        /// errorMsgKey is a resource key, not display text, and it is resolved to the message on
        /// the UI thread.
        /// </summary>
        private void OnFailToConnect(string errorMsgKey)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string msg = LanguageResManager.GetResourceValue(errorMsgKey);
                MessageViewModel msgModel = new MessageViewModel(msg, ButtonType.Ok);
                new View.Dialog.MessageView() { DataContext = msgModel, Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject }.ShowDialog();
            }));
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMonitorCloseConnected(object sender, EventArgs e)
        {
            // The sender carries the device's serial key. Unknown or empty keys are ignored.
            string stName = sender as string; //名字
            if (!string.IsNullOrEmpty(stName))
            {
                if (DictionaryDevice.ContainsKey(stName))
                {
                    var appVM = DictionaryDevice[stName];
                    if (appVM.DeviceConnectObj == DeviceConnectType.leftconnect)
                    {
                        appVM.DeviceConnected = false;
                        LeftReloadButtonVisibility = Visibility.Hidden;
                        LeftMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
                        LeftNoConPicVisibility = Visibility.Visible;
                        // Marking the slot as leftdisconnect lets OnMonitorConnected give the left
                        // side to the next device.
                        deviceFirstConnect = DeviceConnectType.leftdisconnect;
                        // The bound list is cleared through the dispatcher, because an
                        // ObservableCollection shown in WPF must be changed on the UI thread.
                        Application.Current.Dispatcher.Invoke(new Action(() => LeftAppDetail.Clear()));
                    }
                    else if (appVM.DeviceConnectObj == DeviceConnectType.rightconnect)
                    {
                        appVM.DeviceConnected = false;
                        RightReloadButtonVisibility = Visibility.Hidden;
                        RightMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
                        RightNoConPicVisibility = Visibility.Visible;
                        deviceSecondConnect = DeviceConnectType.rightdisconnect;
                        Application.Current.Dispatcher.Invoke(new Action(() => RightAppDetail.Clear()));
                    }
                    // After removal the dictionary no longer has two entries, so DoTrans and any
                    // conflict loop in progress stop going ahead.
                    DictionaryDevice.Remove(stName);
                    TransBTVisbility = false;
                    // Closes every MessageView owned by the main window, so a dialog DoTrans is
                    // waiting on returns at once.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        WindowCollection childWindows = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject.OwnedWindows;
                        if (childWindows != null && childWindows.Count > 0)
                        {
                            foreach (var item in childWindows)
                            {
                                if (item is AppTransUI.View.Dialog.MessageView)
                                {
                                    AppTransUI.View.Dialog.MessageView msView = item as AppTransUI.View.Dialog.MessageView;
                                    msView.Close();
                                }
                            }
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// 完成连接设备动作的方法
        /// </summary>
        private void OnIpodFinished(string serialnumber)
        {
            // Runs when a device has finished being created. It places the device on a side,
            // starts loading its apps through AddDictionary, and then reports it through
            // RegisterDevice whenever the version gate passes, even if the device was not added.
            bool rlt = CheckCurrVersionIsEnabled();
            if (!string.IsNullOrEmpty(serialnumber))
            {
                if (rlt == true)
                {
                    if (DictionaryDevice.Count < 2)
                    {
                        var ipod = CalrivioPodLib.CPod.CIPodManager.getInstence().GetCIPodByKey(serialnumber);
                        if (ipod != null)
                        {
                            AppInfoViewModel aiView = new AppInfoViewModel(this, serialnumber);
                            // For the first device, the slot chosen by OnMonitorConnected decides
                            // the side. The left slot state is checked first.
                            if (DictionaryDevice.Count == 0)
                            {
                                if (deviceFirstConnect != DeviceConnectType.noconnect)
                                {
                                    AddDictionary(serialnumber, ipod, aiView, deviceFirstConnect);
                                }
                                else if (deviceSecondConnect != DeviceConnectType.noconnect)
                                {
                                    AddDictionary(serialnumber, ipod, aiView, deviceSecondConnect);
                                }
                            }
                            else if (DictionaryDevice.Count == 1)
                            {
                                var allAppInfo = DictionaryDevice.First().Value;
                                if (allAppInfo.DeviceConnectObj == DeviceConnectType.leftconnect)
                                {
                                    AddDictionary(serialnumber, ipod, aiView, DeviceConnectType.rightconnect);
                                }
                                else
                                {
                                    AddDictionary(serialnumber, ipod, aiView, DeviceConnectType.leftconnect);
                                }
                            }
                            else
                            {
                                deviceFirstConnect = DeviceConnectType.successconnect;
                            }
                        }
                    }
                    RegisterDevice(serialnumber);
                }
            }
        }

        /// <summary>
        /// 软件上报设备信息到服务器端
        /// </summary>
        /// <param name="identify"></param>
        private void RegisterDevice(string identify)
        {
            IPod ipod = CIPodManager.getInstence().GetCIPodByKey(identify);
            if (ipod != null)
            {
                string devicSN = ipod.DeviceInfo.SerialNumber;
                ToolsHelper.RegisterInfo.DeviceRegInfo dInfo = ToolsHelper.RegisterInfo.DeviceRegInfo.getInstence();
                dInfo.GetDeviceRegInfoByKey(devicSN, true);
            }
        }

        /// <summary>
        /// App信息加入到内存里面的方法
        /// </summary>
        /// <param name="serialnumber">iPod 唯一序列号</param>
        /// <param name="ipod">该连接得iPod</param>
        /// <param name="appinfo"></param>
        /// <param name="devicetype"></param>
        private void AddDictionary(string serialnumber, IPod ipod, AppInfoViewModel appinfo, DeviceConnectType devicetype)
        {
            if (!ipod.FileSystem.FileExists("iTunes_Control"))
            {
                if (devicetype == DeviceConnectType.leftconnect)
                {
                    deviceFirstConnect = DeviceConnectType.leftdisconnect;
                    LeftLoadVisibility = Visibility.Hidden;
                    LeftNoConPicVisibility = Visibility.Visible;
                    LeftMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
                }
                else
                {
                    deviceSecondConnect = DeviceConnectType.rightdisconnect;
                    RightLoadVisibility = Visibility.Hidden;
                    RightNoConPicVisibility = Visibility.Visible;
                    RightMessageTips = AppTransUI.Utilities.LanguageResManager.GetResourceValue("MainView_ConnectTips_NoConnect");
                }
                return;
            }

            if (devicetype == DeviceConnectType.leftconnect)
            {
                appinfo.DeviceConnectObj = DeviceConnectType.leftconnect;
                DictionaryDevice.Add(serialnumber, appinfo);
                LeftMessageTips = ipod.DeviceInfo.DeviceName;
            }
            else
            {
                appinfo.DeviceConnectObj = DeviceConnectType.rightconnect;
                DictionaryDevice.Add(serialnumber, appinfo);
                RightMessageTips = ipod.DeviceInfo.DeviceName;
            }
            // Runs only after the entry is in the dictionary with its side set, so the app list it
            // loads goes into the matching pane.
            appinfo.ReadAppInfo(devicetype);
        }

        /// <summary>
        /// 获取软件传输偏好信息
        /// </summary>
        private void GetUserConfigInfo()
        {
            ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
            if (sInfo.IsRegister)
            {
                // The stored strings must match the ones the radio commands pass to NotRegister.
                string strStyle = Settings.Default.TransferSyle;
                switch (strStyle)
                {
                    case "OnlyApp":
                        IsCheckedOnlyApp = true;
                        break;
                    case "OnlyDocuments":
                        IsCheckedOnlyDocument = true;
                        break;
                    case "AppDocuments":
                        IsCheckedAppAndDocument = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                IsCheckedOnlyApp = true;
            }
        }

        /// <summary>
        /// 写入设置
        /// </summary>
        /// <param name="TransStyle"></param>
        private void SetUserConfigInfo(string TransStyle)
        {
            Settings.Default.TransferSyle = TransStyle;
            Settings.Default.Save();
        }

        /// <summary>
        /// 检查相关dll的签名是否正常
        /// </summary>
        /// <returns>true 正常，false 不正常</returns>
        private bool CheckDllSigners()
        {
            // Returns true only when all three DLL paths are set and each file passes
            // GetNameOfSigner with the same expected signer name. Any exception during the checks
            // counts as failure.
            bool result = false;
            try
            {
                ToolsHelper.RegisterInfo.SoftwareInfo prInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
                string signerName = "Apple Inc.";
                if (string.IsNullOrEmpty(prInfo.iTunesMobileDeviceDllPath)) { return false; }
                if (string.IsNullOrEmpty(prInfo.AirTrafficHostDllPath)) { return false; }
                if (string.IsNullOrEmpty(prInfo.iTunesDllPath)) { return false; }
                if (ToolsHelper.Tool.CommonTools.GetNameOfSigner(prInfo.iTunesMobileDeviceDllPath, signerName) == false)
                {
                    return false;
                }
                if (ToolsHelper.Tool.CommonTools.GetNameOfSigner(prInfo.AirTrafficHostDllPath, signerName) == false)
                {
                    return false;
                }
                if (ToolsHelper.Tool.CommonTools.GetNameOfSigner(prInfo.iTunesDllPath, signerName) == false)
                {
                    return false;
                }
                // A copy of iTunesMobileDevice.dll in the program folder is optional. If it is
                // present, it must pass the check with a different signer name.
                string currPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iTunesMobileDevice.dll");
                if (File.Exists(currPath))
                {
                    if (ToolsHelper.Tool.CommonTools.GetNameOfSigner(currPath, "calriVio Inc.") == false)
                    {
                        return false;
                    }
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Runs only when GetCigOffset is positive. It keeps a copy of iTunes.dll in the app-data
        /// temp folder, copying it when the copy is missing, when the copy's file version can't be
        /// read, or when GetiTunesVersion reports a higher version.
        /// </summary>
        private void CheckiTunesBackup()
        {
            int cig = CalrivioPodLib.Util.GlobalTools.GetCigOffset();
            if (cig > 0)
            {
                string destAppdataPath = CalrivioPodLib.Util.GlobalTools.GetAppDataTempPath();
                if (!string.IsNullOrEmpty(destAppdataPath))
                {
                    string destiTunesPath = System.IO.Path.Combine(destAppdataPath, "iTunes.dll");
                    string srciTunesPath = System.IO.Path.Combine(ToolsHelper.Tool.CommonTools.iTunesFolderPath(ToolsHelper.Tool.CommonTools.FolderType.iTunesFolder), "iTunes.dll");
                    if (System.IO.File.Exists(destiTunesPath))
                    {
                        string currVer = CalrivioPodLib.Util.GlobalTools.GetiTunesVersion();
                        string destVer = CalrivioPodLib.Util.GlobalTools.GetFileVersion(destiTunesPath);
                        if (!string.IsNullOrEmpty(destVer))
                        {
                            if (new Version(currVer) > new Version(destVer))
                            {
                                System.IO.File.Copy(srciTunesPath, destiTunesPath, true);
                            }
                        }
                        else
                        {
                            System.IO.File.Copy(srciTunesPath, destiTunesPath, true);
                        }
                    }
                    else
                    {
                        System.IO.File.Copy(srciTunesPath, destiTunesPath, true);
                    }
                }
            }
        }

        private void CheckUpdateInfo()
        {
            // Each manual check uses its own UpdateViewModel, separate from updateVm.
            UpdateViewModel uvm = new UpdateViewModel();
            uvm.ManualGetSoftwareUpdateInfo();
        }

        /// <summary>
        /// Handles a transfer-style radio click. Registered users have the choice saved.
        /// Unregistered users are switched back to OnlyApp when they pick a document style, and
        /// nothing is saved for them.
        /// </summary>
        private void NotRegister(string TransStyle)
        {
            ToolsHelper.RegisterInfo.SoftwareInfo sInfo = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
            if (sInfo.IsRegister)
            {
                SetUserConfigInfo(TransStyle);
            }
            else
            {
                if ((TransStyle == "OnlyDocuments") || (TransStyle == "AppDocuments"))
                {
                    string tempStr = LanguageResManager.GetResourceValue("MSG_TransStyle_NeedRegister");
                    // Setting IsCheckedOnlyApp raises its change notification before the message
                    // is shown, so the bound radio moves back to OnlyApp.
                    IsCheckedOnlyApp = true;

                    var noRegView = new AppTransUI.View.Dialog.MessageView();
                    var noRegModel = new MessageViewModel(tempStr, ButtonType.Ok);
                    noRegView.Owner = AppTransUI.Utilities.MainViewManage.getInstence().MainWindowObject;
                    noRegView.DataContext = noRegModel;
                    noRegView.Topmost = true;
                    noRegView.ShowDialog();
                    return;
                }
            }
        }
    }
}
