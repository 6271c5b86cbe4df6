/*
 * Code-behind for the main window. It sets the title, varies the drop shadow with focus and hands
 * the native window handle to the view model once loaded. It also opens the help, home, contact,
 * about and register windows or pages. Closing the window stops device listening, tears down the
 * device objects and shuts the application down. The link handlers log exceptions instead of
 * letting them reach the UI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using ToolsHelper.SysLog;
using AppTransUI.Model.Entity;
using AppTransUI.ViewModel;
using System.Windows.Interop;
using AppTransUI.View.Windows;
using AppTransUI.Utilities;


namespace AppTransUI.View
{
    /// <summary>
    /// AppTransView.xaml 的交互逻辑
    /// </summary>
    public partial class AppTransView
    {

        public AppTransView()
        {
            InitializeComponent();
            // The same text goes to the custom title label and the system Title, matching how
            // RegisterWindowViewModel refreshes both after registration.
            string title = CommonTool.SetWindowTitle();
            lblTitle.Content = title;
            this.Title = title;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            // An inactive window gets a blur radius of 10 against 17 when active, so the shadow
            // visibly shrinks when focus leaves.
            DropShadowEffect dpeffect = new DropShadowEffect();
            dpeffect.Color = Colors.Black;
            dpeffect.BlurRadius = 10;
            dpeffect.ShadowDepth = 0;
            MainPanel.Effect = dpeffect;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            DropShadowEffect dpeffect = new DropShadowEffect();
            dpeffect.Color = Colors.Black;
            dpeffect.BlurRadius = 17;
            dpeffect.ShadowDepth = 0;
            MainPanel.Effect = dpeffect;
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        //移动窗口
        private void HeadStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove must run while the left button is down, which this handler guarantees.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Assumes DataContext is an AppTransViewModel by the time the window loads. The handle
            // is read here because WindowInteropHelper only has a non-zero handle once the
            // window's native source exists.
            var model = this.DataContext as AppTransViewModel;
            model.WindowIntPtr = new WindowInteropHelper(this).Handle;
            model.MonitorMethod();


        }

        private void HomePage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UrlEntity _url = new UrlEntity();
                string realUrlString = string.Empty;
                // Affiliate builds prefer their replaced product-page address and fall back to the
                // UrlEntity home page when it comes back empty.
                if (AffiliateManage.IsAffiliate)
                {
                    realUrlString = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.ProductPageU);
                    if (string.IsNullOrEmpty(realUrlString))
                    {
                        realUrlString = _url.HomePage;
                    }
                }
                else
                {
                    realUrlString = _url.HomePage;
                }

                if (!string.IsNullOrEmpty(realUrlString))
                {
                    // Process.Start with an address opens it in the default handler. A failure is
                    // logged, not shown.
                    System.Diagnostics.Process.Start(realUrlString);
                }

            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }
        }


        private void AboutImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AboutWindow aw = new AboutWindow();
            // Owning the About dialog keeps it above this window while it is shown modally.
            aw.Owner = this;
            aw.ShowDialog();
        }

        private void FaceImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                UrlEntity _url = new UrlEntity();
                string realUrlString = _url.FaceBookPage;

                if (!string.IsNullOrEmpty(realUrlString))
                {
                    System.Diagnostics.Process.Start(realUrlString);
                }

            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }

        }

        private void ContactImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CommonTool.OpenEmailBox(ReplaceEnum.ContactU);
        }

        private void HelpImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string realUrlString = string.Empty;
            if (AffiliateManage.IsAffiliate)
            {
                realUrlString = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.GuideU);
                if (string.IsNullOrEmpty(realUrlString))
                {
                    // Taking the guide address from the language resources makes it follow the
                    // current language.
                    realUrlString = LanguageResManager.GetResourceValue("AppTrans_Guid_Url");
                }
            }
            else
            {
                realUrlString = LanguageResManager.GetResourceValue("AppTrans_Guid_Url");
            }

            try
            {
                if (!string.IsNullOrEmpty(realUrlString))
                {
                    System.Diagnostics.Process.Start(realUrlString);
                }
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }
        }

        private void Buy_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            RegisterWindow registerWin = new RegisterWindow();
            // The owner comes from MainViewManage rather than this, so it is null unless the main
            // window was stored there. The view model gets no RegisterWindowObject here.
            registerWin.Owner = MainViewManage.getInstence().MainWindowObject;
            RegisterWindowViewModel rvm = new RegisterWindowViewModel();
            registerWin.DataContext = rvm;
            registerWin.ShowDialog();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Device change listening stops before the managed devices are destroyed. Shutdown
                // then ends the application rather than just this window, and any error is logged
                // while the close goes ahead.
                CalrivioPodLib.Device.StopListeningForDeviceChanges();
                CalrivioPodLib.CPod.CIPodManager cipodManager = CalrivioPodLib.CPod.CIPodManager.getInstence();
                cipodManager.DestoryAllCIPod();
                if (Application.Current != null)
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
            }


        }


    }
}
