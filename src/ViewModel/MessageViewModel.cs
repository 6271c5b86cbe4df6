/*
 * Backs a message dialog. A constructor stores the text and window title, then SetButton maps the
 * ButtonType to button visibilities, localized captions and commands. Some constructors also call
 * SetMessageCheckBox to show a "don't show again" checkbox. Each button handler records a
 * DiaResult and AllResult pair and closes MessageViewObject if the caller has assigned it. The
 * caller reads the pair after the dialog closes. RefreshDate shows a loading image and raises
 * RefreshEvent, or ErrorEvent when there is no window or no refresh handler. Several "visibility"
 * properties are numbers rather than Visibility values, and the view is left to interpret them.
 */
using AppTransUI.Utilities;
using AppTransUI.View.Dialog;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace AppTransUI.ViewModel
{
    public class MessageViewModel : ViewModelBase
    {
        /// <summary>
        /// RefreshDate raises this with the view model itself as the sender.
        /// </summary>
        public delegate void RefreshEventHandler(Object sender);
        /// <summary>
        /// ErrorInfo invokes this handler but ignores the bool it returns.
        /// </summary>
        public delegate bool ErrorEventHandler();
        /// <summary>
        /// Constructors without a ButtonType keep NoButton, which SetButton turns into a single OK
        /// button, as it does Ok.
        /// </summary>
        private ButtonType _buttonType = ButtonType.NoButton;
        private DispatcherTimer _timer = new DispatcherTimer();
   
        /// <summary>
        /// Set only by the two constructors that take DontShowAgainMessage, and read only by
        /// SetMessageCheckBox.
        /// </summary>
        private bool _isDontShowAgainMessage = false;
       
        public bool IsRefreshDate;
        /// <summary>
        /// This is the window that the button handlers close. It stays null until the caller
        /// assigns it after construction. While it is null, the buttons only record their results,
        /// and RefreshDate falls through to ErrorEvent.
        /// </summary>
        public MessageView MessageViewObject;
        #region 定义属性变量
        private string _message = null;
        /// <summary>
        /// Starts at 0.0, which SetMessageCheckBox keeps unless the checkbox is requested, in which
        /// case it becomes 24.0.
        /// </summary>
        private double _checkboxVisibiltiy = 0.0;
        private bool _isCheckBox;
        private Visibility _confirmButtonVisibility = Visibility.Collapsed;
        private Visibility _allConfirmButtonVisibility = Visibility.Collapsed;
        private Visibility _cancelButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts at 20.0. Only the fallback branch of SetButton sets it to 0.
        /// </summary>
        private double _buttonPanelVisibility = 20.0;
        private string _confirmButtonText = null;
        private string _allConfirmButtonText = null;
        private string _cancelButtonText = null;
        /// <summary>
        /// Both results start false, so a dialog closed without any button leaves DiaResult and
        /// AllResult both false.
        /// </summary>
        private bool? _diaResult = false;
        private bool? _allResult = false;
        private double _loadImgVisibility = 0.0;
        private Visibility _minBtnVisibility = Visibility.Visible;

        private uint _refreshTimer = 3;
        #endregion

        public MessageViewModel(string MessageInfo)
        {
            DisplayName = CommonTool.SetWindowTitle();
            this.Message = MessageInfo;
            SetButton();
        }

        public MessageViewModel(string MessageInfo, Boolean DontShowAgainMessage)
        {
            DisplayName = CommonTool.SetWindowTitle();
            this.Message = MessageInfo;
            this._isDontShowAgainMessage = DontShowAgainMessage;
            SetButton();
            SetMessageCheckBox();
        }

        /// <summary>
        /// _buttonType must be assigned before SetButton runs, because SetButton reads only that
        /// field to choose the buttons.
        /// </summary>
        public MessageViewModel(string MessageInfo, ButtonType buttonType)
        {
            DisplayName = CommonTool.SetWindowTitle();
            this.Message = MessageInfo;
            this._buttonType = buttonType;
            SetButton();
        }

        /// <summary>
        /// SetMessageCheckBox runs after SetButton. The two set separate properties, except that
        /// SetMessageCheckBox also zeroes LoadImgVisibility when the checkbox is shown.
        /// </summary>
        public MessageViewModel(string MessageInfo, ButtonType buttonType, Boolean DontShowAgainMessage)
        {
            DisplayName = CommonTool.SetWindowTitle();
            this.Message = MessageInfo;
            this._isDontShowAgainMessage = DontShowAgainMessage;
            this._buttonType = buttonType;
            SetButton();
            SetMessageCheckBox();
        }

        private void SetLoadImage()
        {
            // Sets 25, which SetMessageCheckBox resets to 0 whenever it shows the checkbox.
            LoadImgVisibility = 25;
        }

        /// <summary>
        /// Shows the loading image first. The refresh handler is raised only when both a window and
        /// a subscriber exist. For example, with a window but no RefreshEvent subscriber,
        /// ErrorEvent is raised instead. If neither event has a subscriber, nothing beyond the
        /// loading image happens.
        /// </summary>
        internal void RefreshDate()
        {
            SetLoadImage();
            if (MessageViewObject != null)
            {
                if (RefreshEvent != null)
                {
                    RefreshEvent(this);
                }
                else
                {
                    ErrorInfo();
                }
            }
            else
            {
                ErrorInfo();
            }
        }

        /// <summary>
        /// Does nothing when no ErrorEvent subscriber exists.
        /// </summary>
        private void ErrorInfo()
        {
            if (ErrorEvent != null)
            {
                ErrorEvent();
            }
        }

        #region 前台属性值用转换器转换
        /// <summary>
        /// Shows the checkbox at 24.0 and hides the loading image when requested. Otherwise the
        /// checkbox value stays 0.0.
        /// </summary>
        private void SetMessageCheckBox()
        {
            if (this._isDontShowAgainMessage == true)
            {
                CheckboxVisibiltiy = 24.0;
                LoadImgVisibility = 0;
            }
            else
            {
                CheckboxVisibiltiy = 0.0;
            }
        }

        /// <summary>
        /// Each branch sets all three button visibilities. A command is assigned only for the
        /// buttons its branch shows, so, for example, Ok leaves CancelButtonCommand and
        /// AllConfirmButtonCommand null. Any ButtonType not listed here reaches the last branch,
        /// which collapses every button, sets the panel value to 0 and assigns no commands.
        /// </summary>
        private void SetButton()
        {
            //根据类型添加按钮
            if (this._buttonType == ButtonType.NoButton || this._buttonType == ButtonType.Ok)
            {
                this.ConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.AllConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                this.CancelButtonVisibility = System.Windows.Visibility.Collapsed;
                // Captions are looked up by resource key, so they follow the current language.
                this.ConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Ok");
                ConfirmButtonCommand = new RelayCommand((param) => OnOkButtonCommand());
            }
            else if (this._buttonType == ButtonType.OkCancel)
            {
                this.ConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.AllConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                this.CancelButtonVisibility = System.Windows.Visibility.Visible;
                this.ConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Ok");
                this.CancelButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Cancel");
                ConfirmButtonCommand = new RelayCommand((param) => OnOkButtonCommand());
                CancelButtonCommand = new RelayCommand((param) => OnCancelButtonCommand());
            }
            else if (this._buttonType == ButtonType.Yes)
            {
                this.ConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.AllConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                this.CancelButtonVisibility = System.Windows.Visibility.Collapsed;
                this.ConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Yes");
                ConfirmButtonCommand = new RelayCommand((param) => OnYesButtonCommand());
            }
            else if (this._buttonType == ButtonType.YesNO)
            {
                this.ConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.AllConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                this.CancelButtonVisibility = System.Windows.Visibility.Visible;
                this.ConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Yes");
                this.CancelButtonText = LanguageResManager.GetResourceValue("MessageView_Button_No");
                ConfirmButtonCommand = new RelayCommand((param) => OnYesButtonCommand());
                CancelButtonCommand = new RelayCommand((param) => OnNoButtonCommand());
            }
            else if (this._buttonType == ButtonType.YesAllYesNo)
            {
                this.ConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.AllConfirmButtonVisibility = System.Windows.Visibility.Visible;
                this.CancelButtonVisibility = System.Windows.Visibility.Visible;
                this.ConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_Yes");
                this.AllConfirmButtonText = LanguageResManager.GetResourceValue("MessageView_Button_All");
                this.CancelButtonText = LanguageResManager.GetResourceValue("MessageView_Button_No");
                ConfirmButtonCommand = new RelayCommand((param) => OnYesButtonCommand());
                AllConfirmButtonCommand = new RelayCommand((param) => OnAllConfirmButtonCommand());
                CancelButtonCommand = new RelayCommand((param) => OnNoButtonCommand());
            }
            else
            {
                // This is the only place ButtonPanelVisibility leaves its initial 20.0.
                this.ButtonPanelVisibility = 0;
                ConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                AllConfirmButtonVisibility = System.Windows.Visibility.Collapsed;
                CancelButtonVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        ICommand _cancelButtonCommand;
        /// <summary>
        /// The three command properties raise no change notification. They are filled by SetButton
        /// inside the constructor, before any binding reads them, so reassigning them later would
        /// not reach an already bound view.
        /// </summary>
        public ICommand CancelButtonCommand
        {
            get { return _cancelButtonCommand; }
            set { _cancelButtonCommand = value; }
        }

        /// <summary>
        /// 全确认
        /// </summary>
        ICommand _allConfirmButtonCommand;
        public ICommand AllConfirmButtonCommand
        {
            get { return _allConfirmButtonCommand; }
            set { _allConfirmButtonCommand = value; }
        }

        /// <summary>
        /// 确定的保存命令
        /// </summary>
        ICommand _confirmButtonCommand;
        public ICommand ConfirmButtonCommand
        {
            get { return _confirmButtonCommand; }
            set { _confirmButtonCommand = value; }
        }

        #endregion

        #region ButtonCommand
        /// <summary>
        /// The handlers encode their outcome as a result pair: Ok and Yes give (true, false),
        /// Cancel and No give (false, true), and All gives (true, true). Ok and Yes cannot be told
        /// apart by the caller, and neither can Cancel and No.
        /// </summary>
        private void OnOkButtonCommand()
        {
            this.DiaResult = true;
            this.AllResult = false;
            if (MessageViewObject != null)
            {
                MessageViewObject.Close();
            }
        }

        private void OnCancelButtonCommand()
        {
            this.DiaResult = false;
            this.AllResult = true;
            if (MessageViewObject != null)
            {
                MessageViewObject.Close();
            }
        }

        private void OnYesButtonCommand()
        {
            this.DiaResult = true;
            this.AllResult = false;
            if (MessageViewObject != null)
            {
                MessageViewObject.Close();
            }
        }

        private void OnNoButtonCommand()
        {
            this.DiaResult = false;
            this.AllResult = true;
            if (MessageViewObject != null)
            {
                MessageViewObject.Close();
            }
        }

        /// <summary>
        /// This is the only handler that sets both results to true, which marks the "apply to all"
        /// choice.
        /// </summary>
        private void OnAllConfirmButtonCommand()
        {
            this.DiaResult = true;
            this.AllResult = true;
            if (MessageViewObject != null)
            {
                MessageViewObject.Close();
            }
        }

        #endregion

        #region 外界与函数通讯参数
        /// <summary>
        /// Raises the change notification so the bound text updates when the message is replaced.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public double CheckboxVisibiltiy
        {
            get { return _checkboxVisibiltiy; }
            set
            {
                _checkboxVisibiltiy = value;
                OnPropertyChanged("CheckboxVisibiltiy");
            }
        }

        /// <summary>
        /// Two-way state of the "don't show again" checkbox, which the caller can read after the
        /// dialog closes.
        /// </summary>
        public bool IsCheckBox
        {
            get { return _isCheckBox; }
            set
            {
                _isCheckBox = value;
                OnPropertyChanged("IsCheckBox");
            }
        }

        public Visibility ConfirmButtonVisibility
        {
            get { return _confirmButtonVisibility; }
            set
            {
                _confirmButtonVisibility = value;
                OnPropertyChanged("ConfirmButtonVisibility");
            }
        }

        public Visibility AllConfirmButtonVisibility
        {
            get { return _allConfirmButtonVisibility; }
            set
            {
                _allConfirmButtonVisibility = value;
                OnPropertyChanged("AllConfirmButtonVisibility");
            }
        }

        public Visibility CancelButtonVisibility
        {
            get { return _cancelButtonVisibility; }
            set
            {
                _cancelButtonVisibility = value;
                OnPropertyChanged("CancelButtonVisibility");
            }
        }

        public double ButtonPanelVisibility
        {
            get { return _buttonPanelVisibility; }
            set
            {
                _buttonPanelVisibility = value;
                OnPropertyChanged("ButtonPanelVisibility");
            }
        }

        public string ConfirmButtonText
        {
            get { return _confirmButtonText; }
            set
            {
                _confirmButtonText = value;
                OnPropertyChanged("ConfirmButtonText");
            }
        }

        public string AllConfirmButtonText
        {
            get { return _allConfirmButtonText; }
            set
            {
                _allConfirmButtonText = value;
                OnPropertyChanged("AllConfirmButtonText");
            }
        }

        public string CancelButtonText
        {
            get { return _cancelButtonText; }
            set
            {
                _cancelButtonText = value;
                OnPropertyChanged("CancelButtonText");
            }
        }

        /// <summary>
        /// Raises no change notification, so it is meant to be read by code after the window
        /// closes, not bound by the view. Assigning the same value simply returns early.
        /// </summary>
        public bool? DiaResult
        {
            get { return _diaResult; }
            set
            {
                if (_diaResult == value)
                {
                    return;
                }
                _diaResult = value;
            }
        }

        /// <summary>
        /// Behaves the same way as DiaResult. Together the two values form the outcome pair
        /// described at OnOkButtonCommand.
        /// </summary>
        public bool? AllResult
        {
            get { return _allResult; }
            set
            {
                if (_allResult == value)
                {
                    return;
                }
                _allResult = value;
            }
        }

        public uint RefreshTimer
        {
            get { return _refreshTimer; }
            set { this._refreshTimer = value; }
        }

        /// <summary>
        /// The subscriber performs the actual refresh when RefreshDate is called.
        /// </summary>
        public event RefreshEventHandler RefreshEvent;

        public event ErrorEventHandler ErrorEvent;

        /// <summary>
        /// Only SetLoadImage (25) and SetMessageCheckBox (0) change this value in this class.
        /// </summary>
        public double LoadImgVisibility
        {
            get { return _loadImgVisibility; }
            set
            {
                _loadImgVisibility = value;
                OnPropertyChanged("LoadImgVisibility");
            }
        }

        /// <summary>
        /// Starts Visible, and nothing in this class changes it.
        /// </summary>
        public Visibility MinBtnVisibility
        {
            get { return _minBtnVisibility; }
            set
            {
                _minBtnVisibility = value;
                OnPropertyChanged("MinBtnVisibility");
            }
        }
        #endregion
    }
}
