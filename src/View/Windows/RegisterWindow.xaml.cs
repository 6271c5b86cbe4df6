/*
 * Code-behind for the registration window. It puts the shared title text on the header label and
 * the window, and swaps the main panel's drop shadow as activation changes. It handles close,
 * minimize and header dragging, and after the first render it gives the view model a reference to
 * this window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AppTransUI.View.Windows
{
    /// <summary>
    /// RegisterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterWindow : Window
    {
        public RegisterWindow()
        {
            InitializeComponent();
            // The same text goes to the header label and to the window's own Title.
            string title = Utilities.CommonTool.SetWindowTitle();
            this.lblTitle.Content = title;
            this.Title = title;
        }

        /// <summary>
        /// When inactive the blur is 5, and when active it is 8. A depth of 0 keeps the shadow
        /// centred, so it shows as an even glow around the panel.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            var dse = new System.Windows.Media.Effects.DropShadowEffect();
            dse.Color = Colors.Black;
            dse.BlurRadius = 5;
            dse.ShadowDepth = 0;
            this.MainPanel.Effect = dse;
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            var dse = new System.Windows.Media.Effects.DropShadowEffect();
            dse.Color = Colors.Black;
            dse.BlurRadius = 8;
            dse.ShadowDepth = 0;
            this.MainPanel.Effect = dse;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            // This minimizes the owner window, not this one, so Owner must be set. Owned windows
            // are hidden along with their minimized owner.
            this.Owner.WindowState = WindowState.Minimized;
        }
        private void HeadStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler guarantees. This lets
            // the header panel move the window like a title bar.
            DragMove();
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // DataContext must already be a RegisterWindowViewModel, or the assignment below
            // throws. Because this runs after the first render, the view model gets the window
            // only once its content is shown.
            AppTransUI.ViewModel.RegisterWindowViewModel registerWindowViewModel = this.DataContext as AppTransUI.ViewModel.RegisterWindowViewModel;
            registerWindowViewModel.RegisterWindowObject = this;
        }
    }
}
