/*
 * Code-behind for the update window. It shows the shared title, switches the panel shadow with
 * activation, and supports closing and header dragging. Whenever the update content panel changes
 * size, it recomputes the window height and centres the window vertically on the primary screen.
 * Closing the window shuts down the application when the view model marks the update as mandatory.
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
    /// UpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateView : Window
    {
        public UpdateView()
        {
  
            InitializeComponent();
            string title = Utilities.CommonTool.SetWindowTitle();
            lblTitle.Content = title;
            this.Title = title;
        }


        private void Window_Deactivated(object sender, EventArgs e)
        {
            // The inactive shadow uses blur 5, and the active handler below uses blur 8.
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


        private void HeadStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void updateContentPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height is the sum of the fixed parts and the content panel's new height plus its
            // vertical margins, plus 10. For example, image 100 + content 200 + margins 10 + 10 +
            // buttons 40 + border 5 + header 30 + 10 gives 405.
            this.Height = this.TopImageCanvas.ActualHeight
                          + e.NewSize.Height
                          + this.updateContentPanel.Margin.Top
                          + this.updateContentPanel.Margin.Bottom
                          + this.buttonPanel.ActualHeight
                          + this.BottomBorder.ActualHeight
                          +this.HeadPanel.ActualHeight+10;

            // This centres vertically in the primary screen's working area, which excludes the
            // taskbar. A working height of 1040 and a window of 405 gives Top = 520 − 202.5 =
            // 317.5. Horizontal position is left unchanged.
            double workingArea = System.Windows.Forms.SystemInformation.WorkingArea.Height;
            this.Top = workingArea / 2 - this.Height / 2;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AppTransUI.ViewModel.UpdateViewModel updateModel = this.DataContext as AppTransUI.ViewModel.UpdateViewModel;

            // Any close of this window ends the whole application when IsMustUpdate is true. With
            // another DataContext, or a non-mandatory update, the window just closes.
            if (updateModel != null )
            {
                if (updateModel.IsMustUpdate == true)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }
    }
}
