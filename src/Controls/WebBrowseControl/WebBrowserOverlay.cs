/*
 * Creates a WebBrowser and shows it at once in a borderless, non-resizable window. The window
 * sizes to its content, sits at the given screen coordinates and is owned by the window that holds
 * the placement element. Callers reach the browser only through the WebBrowser property.
 */
using System.Windows;
using System.Windows.Controls;

namespace AppTransUI.Controls.WebBrowseControl
{
    /// <summary>
    /// 浮在窗口上方的网页：一个无边框窗口，属于占位元素所在的窗口，放在给定的屏幕位置
    /// </summary>
    public class WebBrowserOverlay
    {
        public WebBrowserOverlay(FrameworkElement placement, double left, double top)
        {
            WebBrowser = new WebBrowser();
            Window overlay = new Window()
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.Manual,
                Left = left,
                Top = top,
                Owner = Window.GetWindow(placement),
                Content = WebBrowser
            };
            overlay.Show();
        }

        public WebBrowser WebBrowser { get; private set; }
    }
}
