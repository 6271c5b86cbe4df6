/*
 * Shows a splash window that fades in, holds briefly, fades out and then opens the main view.
 * Window_Loaded starts a half-second fade-in of SplashBorder and a three-second timer. The first
 * tick stops the timer and starts a half-second fade-out. When the fade-out completes, the main
 * view and its view model are created, the view is registered with MainViewManage and shown, and
 * the splash window closes.
 */
using AppTransUI.Utilities;
using AppTransUI.View;
using AppTransUI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace AppTransUI.View
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow : Window
    {
        DispatcherTimer _timer = new DispatcherTimer();

        public SplashWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DoubleAnimation splashAni = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromSeconds(0.5)));
            this.SplashBorder.BeginAnimation(OpacityProperty, splashAni);
            _timer.Tick += OnTick;
            // The timer starts together with the fade-in, so the border is fully visible for about
            // 2.5 seconds (3 s minus the 0.5 s fade-in) before the fade-out begins.
            _timer.Interval = TimeSpan.FromSeconds(3);
            _timer.Start();
        }

        private void OpacityAnimation_Completed(object sender, EventArgs e)
        {
            AppTransViewModel viewModel = new AppTransViewModel();
            AppTransView view = new AppTransView();
            MainViewManage.getInstence().MainWindowObject = view;
            view.DataContext = viewModel;
            view.Show();
            this.Close();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Stopping the timer on its first tick makes this handler run only once, so only one
            // fade-out starts and only one main view is opened.
            _timer.Stop();
            DoubleAnimation splashAni = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
            splashAni.Completed += OpacityAnimation_Completed;
            this.SplashBorder.BeginAnimation(OpacityProperty, splashAni);
        }
    }
}
