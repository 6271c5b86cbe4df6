/*
 * Result window that places two embedded browser overlays when it loads, grows its height to fit a
 * resizing panel, and changes shadow strength on activation. Window_Loaded navigates both overlays
 * to URLs from language resources, and CloseBtn_Click later disposes the like-page browser held in
 * wb. Link text handlers open pages from urlEntity in the default browser and log any failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AppTransUI.Utilities;
using ToolsHelper.SysLog;
using AppTransUI.Controls.WebBrowseControl;
using AppTransUI.Model.Entity;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace AppTransUI.View
{
    /// <summary>
    /// Interaction logic for ResultView.xaml
    /// </summary>
    public partial class ResultView : System.Windows.Window
    {
        public ResultView()
        {
            InitializeComponent();

            // The same title text goes to the header label and to the window's own Title.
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
            // Inactive windows get a smaller blur (5) than active ones (8), so the shadow shrinks
            // when focus leaves.
            effect.BlurRadius = 5;
            effect.ShadowDepth = 0;
            ResultPanel.Effect = effect;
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
            ResultPanel.Effect = effect;
        }

        private void HeadPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button down, which holds inside this handler.
            this.DragMove();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Releases the like-page browser before the window closes. It is null when
            // Window_Loaded failed before creating it.
            if (wb != null)
                wb.Dispose();
            //向操作系统请求释放内存 
            System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();

            try
            {
                currentProcess.MaxWorkingSet = (IntPtr)(currentProcess.MaxWorkingSet - 1);
                currentProcess.MinWorkingSet = (IntPtr)(currentProcess.MinWorkingSet - 1);
            }
            catch (Exception)
            {
                // If the relative change throws, both limits are set to fixed values instead.
                currentProcess.MaxWorkingSet = (IntPtr)1413120;
                currentProcess.MinWorkingSet = (IntPtr)204800;
            }
            // A forced collection follows so freed managed objects are reclaimed before the window
            // closes.
            GC.Collect();

            //关闭窗口
            this.Close();           
        }

        /// <summary>
        /// 允许拖动对话框的鼠标事件。
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException when the left button is no longer
                // pressed; that exception is ignored and nothing happens.
                this.DragMove();
            }
            catch (Exception)
            {

            }
        }

        #region 链接事件 打开网页
        /// <summary>
        /// 打开Facebook链接地址。
        /// </summary>
        private void txtFacePage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.OpentBrowser(urlEntity.FaceBookPage);
        }

        /// <summary>
        /// 打开CNet链接地址。
        /// </summary>
        private void txtCNetPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.OpentBrowser(urlEntity.CNetPage);
        }

        private void OpentBrowser(string URLString)
        {
            try
            {
                // Null or empty URLs are skipped; otherwise Process.Start hands the URL to the
                // shell, which opens the default browser.
                if (!string.IsNullOrEmpty(URLString))
                {
                    System.Diagnostics.Process.Start(URLString);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged with stack trace and message, not rethrown.
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",ex.StackTrace,ex.Message),LogMessager.LogMessageType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Created with the window; supplies the Facebook and CNet addresses for the link handlers.
        /// </summary>
        UrlEntity urlEntity = new UrlEntity();

        /// <summary>
        /// Set in Window_Loaded from the first overlay and disposed in CloseBtn_Click.
        /// </summary>
        WebBrowser wb; //Like页面

        WebBrowserOverlay wbo;
  
        /// <summary>
        /// 动态加载FB控件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs on Loaded, when likeBrowsers has a layout position inside the window.
                Point p = this.SetLoctionXY();
                // Screen position for the overlays: this window's origin, which is already on
                // the screen, plus likeBrowsers' offset inside it. For example, Left 100 + p.X 20
                // gives 120.
                double left = Left + p.X;
                double top = Top + p.Y;

                wbo = new WebBrowserOverlay(likeBrowsers, left, top);
                wb = wbo.WebBrowser;
                wb.Width = 500;
                wb.Height = 40;

                //添加动态加载FB图片
                ToolsHelper.RegisterInfo.SoftwareInfo software = ToolsHelper.RegisterInfo.SoftwareInfo.getInstence();
                string sAppversion = software.ProgramBaseInfo.AppVersion.ToString();
                string sLikeString = LanguageResManager.GetResourceValue("Apptrans_Like_Url");
                // The resource string is a format pattern whose {0} receives the app version.
                string _strLikeAddress = string.Format(sLikeString, sAppversion);
                wb.Navigate(new Uri(_strLikeAddress));

                // The second overlay hosts the Facebook like page in Fb_Panel at 100 by 100; its
                // browser lives only in locals and not in a field.
                WebBrowserOverlay FbBrowsers = new WebBrowserOverlay(Fb_Panel, left, top);
                WebBrowser fbwb = FbBrowsers.WebBrowser;
                fbwb.Width = 100;
                fbwb.Height = 100;
                fbwb.Navigate(new Uri(LanguageResManager.GetResourceValue("Facebook_like_Url")));
            }
            catch (Exception ex)
            {
                // A failure stops the remaining setup, so either overlay may be missing; the error
                // is only logged.
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}",ex.StackTrace,ex.Message),LogMessager.LogMessageType.Error);
            }
        }

        //设置FB控件位置
        private Point SetLoctionXY()
        {
            // Maps likeBrowsers' top-left corner into window coordinates, giving its offset from
            // the window origin.
            return likeBrowsers.TranslatePoint(new Point(0, 0), this);
        }

        /// <summary>
        /// 自动调整窗口高度
        /// </summary>
        private void Panel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height of everything around the growing panel: margins and actual heights of the
            // other elements plus 18.
            double height = MessagePromptPanel.Margin.Top +
                              likeBorder.ActualHeight + likeBorder.Margin.Top +
                               txtTitle.ActualHeight + txtTitle.Margin.Top +
                               shareGrid.ActualHeight + shareGrid.Margin.Top + shareGrid.Margin.Bottom +
                                lblTitle.ActualHeight + BottomBorder.ActualHeight + 18;

            // For example, a panel of 200 plus 150 of surrounding height gives a window of 350.
            this.Height = e.NewSize.Height + height;
            //屏幕的工作高度
            double dScreenHeight = System.Windows.Forms.SystemInformation.WorkingArea.Height;
            AppTransView main = MainViewManage.getInstence().MainWindowObject;
            if (main != null)
            {
                // Centers vertically in the working area only while the main window exists: with
                // height 1040 and a window of 350, Top is 520 - 175 = 345.
                this.Top = dScreenHeight / 2 - (this.Height / 2);
            }
        }

        /// <summary>
        /// Left empty, so closing needs no extra work here.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
           
        }
    }
}
