/*
 * About window that fills in version and release date when it loads and, for affiliate builds, the
 * home page and support text, then opens the home page or support mail on click. Focus changes
 * swap the shadow on MainPanel, and the minimize button acts on the owner window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using AppTransUI.Model.Entity;
using AppTransUI.Utilities;
using ToolsHelper.RegisterInfo;
using System.Windows.Input;

namespace AppTransUI.View.Windows
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            string sTitle = CommonTool.SetWindowTitle();
            lblTitle.Content = sTitle;
            this.Title = sTitle;
        }

        /*
         设置窗口失去焦点时的样式
        */
        private void Window_Deactivated(object sender, EventArgs e)
        {
            DropShadowEffect effect = new DropShadowEffect();
            effect.Color = System.Windows.Media.Colors.Black;
            // Blur is 5 when inactive and 8 when active.
            effect.BlurRadius = 5;
            effect.ShadowDepth = 0;
            MainPanel.Effect = effect;
        }

        /*
         设置窗口获取焦点时的样式
        */
        private void Window_Activated(object sender, EventArgs e)
        {
            DropShadowEffect effect = new DropShadowEffect();
            effect.Color = System.Windows.Media.Colors.Black;
            effect.BlurRadius = 8;
            effect.ShadowDepth = 0;
            MainPanel.Effect = effect;
        }

        // 关闭并退出窗口 
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            // Minimizes the owner, not this window, so Owner must be set before the button is
            // used.
            this.Owner.WindowState = WindowState.Minimized;
        }

        //允许拖动窗口
        private void HeadStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works here because the handler runs while the left button is down.
            this.DragMove();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only affiliate builds replace the home and support text; otherwise both keep the
            // text they already had.
            if (AffiliateManage.IsAffiliate)
            {
                string HomePageR = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.HomePageU);
                if (HomePageR.Contains("www"))
                {
                    txtHome.Text = " " + HomePageR.Replace("http://www.", "");
                }
                else
                {
                    txtHome.Text = " " + HomePageR;
                }

                // The support entry gets the same prefix handling.
                string Email = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.SupportU);
                if (Email.Contains("www"))
                {
                    txtEmail.Text = " " + Email.Replace("http://www.", "");
                }
                else
                {
                    txtEmail.Text = " " + Email;
                }
            }         
            
            SoftwareInfo software = SoftwareInfo.getInstence();
            // Version and release date are filled for every build, each with a leading space like
            // the other fields.
            txtVersion.Text = " " + software.ProgramBaseInfo.AppVersion;
            txtReleaseDate.Text = " " + software.ReleaseTime;
        }

        // 点击邮箱地址链接文字打开邮箱         
        private void txtEmail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // OpenEmailBox receives the support key, not the displayed text.
            CommonTool.OpenEmailBox(ReplaceEnum.SupportU);
        }

        private void txtHome_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string strUrl = "";
            if (AffiliateManage.IsAffiliate)
            {
               strUrl  = AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.HomePageU);
               // An affiliate with no home URL falls back to the default UrlEntity home page.
               if (string.IsNullOrEmpty(strUrl))
                {
                    strUrl = new UrlEntity().HomePage;
                }
            }
            else
            {
                strUrl = new UrlEntity().HomePage;
            }

            CommonTool.OpenWebPage(strUrl);
        }
  
    }
}
