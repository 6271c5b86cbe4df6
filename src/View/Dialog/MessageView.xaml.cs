/*
 * Message dialog that hands its own reference to any MessageViewModel set as its DataContext, so
 * the view model's buttons can close it. The header drags the window and the close button closes
 * it directly. The second constructor also decides whether the dialog shows in the taskbar.
 */
using System.Windows;
using System.Windows.Input;
using AppTransUI.ViewModel;

namespace AppTransUI.View.Dialog
{
    /// <summary>
    /// MessageView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageView : Window
    {
        public MessageView()
        {
            InitializeComponent();
            // 按钮通过视图模型关闭本窗口
            DataContextChanged += (sender, e) =>
            {
                // A DataContext that is not a MessageViewModel, including null, is ignored, and
                // the previous view model keeps its reference.
                MessageViewModel messageVM = e.NewValue as MessageViewModel;
                if (messageVM != null)
                {
                    messageVM.MessageViewObject = this;
                }
            };
        }

        /// <summary>
        /// 不属于任何窗口的提示在任务栏中显示
        /// </summary>
        public MessageView(bool showInTaskbar) : this()
        {
            ShowInTaskbar = showInTaskbar;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void HeadPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
