/*
 * The startup handler reads the culture setting through LanguageResManager and then initialises
 * AffiliateManage, in that order.
 */
using System.Windows;
using AppTransUI.Utilities;

namespace AppTransUI
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 语言资源与分销渠道在显示启动画面前准备好
            LanguageResManager.GetCultureSetting();
            AffiliateManage.AffiliateInit();
        }
    }
}
