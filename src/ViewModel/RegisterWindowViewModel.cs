/*
 * View model for the registration dialog: it checks the entered code, tries to register it,
 * updates the main window on success, and opens the contact and purchase pages. Registration first
 * tries writing the licence through RegisterClass and falls back to ActivateManager only on
 * failure. Success flags SoftwareInfo as registered, refreshes the main window title and hides its
 * register button. Result and error text comes from the language resources, and the main window is
 * found through MainViewManage.
 */
using System;
using System.Windows.Input;
using AppTransUI.View.Windows;
using AppTransUI.View;
using ToolsHelper.RegisterInfo;
using ToolsHelper.SysLog;
using AppTransUI.Utilities;
using AppTransUI.View.Dialog;
using System.Windows;
using AppTransUI.ViewModel;

namespace AppTransUI.ViewModel
{
    internal class RegisterWindowViewModel : ViewModelBase
    {

        #region 全局变量

        /// <summary>
        /// Set by whoever creates the dialog so that a successful registration can close it. If it
        /// is left null, the dialog stays open.
        /// </summary>
        public RegisterWindow RegisterWindowObject;
        private string _registerNumber;
        private bool _registerResult;
        private ICommand _registerCommand;
        private ICommand _contactUsCommand;
        private ICommand _buyCommand;

        #endregion

        #region 属性

        public string RegisterNumber
        {
            get
            {
                return this._registerNumber;
            }
            set
            {
                this._registerNumber = value;
            }
        }

        public bool RegisterResult
        {
            get
            {
                return this._registerResult;
            }
            set
            {
                this._registerResult = value;
            }
        }

        #endregion


        #region 方法

        /// <summary>
        /// 注册按钮
        /// </summary>
        public ICommand RegisterCommand
        {
            get
            {
                // Each read builds a new RelayCommand bound to RegisterMethod.
                return new RelayCommand(param => this.RegisterMethod());
            }
            set
            {
                _registerCommand = value;
            }
        }

        public ICommand ContactUsCommand
        {
            get
            {
                return new RelayCommand(param => this.OpenContactUsCommand());
            }
            set
            {
                this._contactUsCommand = value;
                this.OnPropertyChanged("ContactUsCommand");
            }
        }

        public ICommand BuyCommand
        {
            get
            {
                return new RelayCommand(param => this.OpenBuyPageCommand());
            }
            set
            {
                this._buyCommand = value;
                this.OnPropertyChanged("BuyCommand");
            }
        }

        /// <summary>
        /// 注册界面的注册按钮的方法
        /// </summary>
        private void RegisterMethod()
        {
            string message = "";
            // The main window, if stored in MainViewManage, is used both for the title update and
            // as the owner of result messages.
            MainViewManage instence = MainViewManage.getInstence();
            AppTransView appview = null;
            bool regIniResult = false;
            if (instence.MainWindowObject != null)
            {
                appview = instence.MainWindowObject as AppTransView;
            }
            // An empty or null code skips registration and shows the MSG_Register_NoCodes text.
            if (!string.IsNullOrEmpty(RegisterNumber))
            {
                try
                {
                    try
                    {
                        RegisterClass regClass = RegisterClass.getInstence();
                        // The code is trimmed for the licence write but passed untrimmed to the
                        // activation fallback below.
                        regIniResult = regClass.WriteRegIniLicence(RegisterNumber.Trim());
                    }
                    catch (Exception ex)
                    {
                        // An exception from the licence write only counts as failure, so
                        // activation is still attempted.
                        LogMessager.WriteInfo("Before registration code");
                        regIniResult = false;
                    }

                    if (!regIniResult)
                    {
                        ActivateManager ActivateManager = ActivateManager.CreateInstence();
                        regIniResult = ActivateManager.RegisterActivateSoftware(RegisterNumber, 'B', 'T');
                    }

                    // On success the message is shown inside this branch and only when the main
                    // window is known. With no main window, registration succeeds silently.
                    if (regIniResult)
                    {
                        SoftwareInfo softwareinfo = SoftwareInfo.getInstence();
                        softwareinfo.IsRegister = true;
                        if (appview != null)
                        {
                            message = LanguageResManager.GetResourceValue("MSG_Register_Success");
                            appview.lblTitle.Content = CommonTool.SetWindowTitle();
                            appview.Title = CommonTool.SetWindowTitle();

                            if (appview != null && appview.DataContext != null)
                            {
                                AppTransViewModel avm = appview.DataContext as AppTransViewModel;
                                // Hiding the main window's register button requires its
                                // DataContext to be an AppTransViewModel.
                                avm.RegisterButtonVisibility = Visibility.Collapsed;
                            }
                            this.OpenMessageWindow(message, appview);
                            if (RegisterWindowObject != null)
                            {
                                this.RegisterWindowObject.Close();
                            }
                        }

                    }
                    else
                    {
                        message = LanguageResManager.GetResourceValue("MSG_Register_Failed");
                    }
                }
                catch (Exception ex)
                {
                    // An exception from activation or from the main window update lands here and
                    // selects the MSG_Register_Ex text.
                    message = LanguageResManager.GetResourceValue("MSG_Register_Ex");
                }


            }
            else
            {
                message = LanguageResManager.GetResourceValue("MSG_Register_NoCodes");
            }

            // Each failure path ends here with one message, since success already displayed its
            // own.
            if (!regIniResult)
            {
                this.OpenMessageWindow(message, appview);
            }


        }

        private void OpenMessageWindow(string Message, Window owner)
        {
            MessageViewModel messageViewModel = new MessageViewModel(Message, ButtonType.Ok);
            MessageView _view = new MessageView();
            _view.DataContext = messageViewModel;
            // With an owner the message is modal over it. Without one it is shown non-modal and
            // topmost so it is not hidden behind other windows.
            if (owner != null)
            {
                _view.Owner = owner;
                _view.ShowDialog();
            }
            else
            {
                _view.Topmost = true;
                _view.Show();
            }
        }

        private void OpenContactUsCommand()
        {
            CommonTool.OpenEmailBox(ReplaceEnum.ContactU);
        }

        private void OpenBuyPageCommand()
        {
            string realUrlString = string.Empty;
            if (AffiliateManage.IsAffiliate)
            {
                // Affiliate builds prefer their replaced buy address and fall back to the
                // localized AppTrans_Buy_Url resource when it is empty.
                realUrlString = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.Buy);
                if (string.IsNullOrEmpty(realUrlString))
                {
                    realUrlString = LanguageResManager.GetResourceValue("AppTrans_Buy_Url");
                }
            }
            else
            {
                realUrlString = LanguageResManager.GetResourceValue("AppTrans_Buy_Url");
            }


            try
            {
                string version = SoftwareInfo.getInstence().ProgramBaseInfo.AppVersion;
                // string.Format puts the application version in place of any {0} in the address.
                // An address with no placeholder is used as is, and a format error is logged by
                // the catch.
                string strResult = string.Format(realUrlString, version);

                if (!string.IsNullOrEmpty(realUrlString))
                {
                    System.Diagnostics.Process.Start(strResult);
                }
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }

        }

        #endregion

    }
}
