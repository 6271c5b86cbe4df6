/*
 * Code-behind of the progress window; the constructor only loads the layout defined in XAML.
 */
using System.Windows;

namespace AppTransUI.View.Dialog
{
    /// <summary>
    /// AppProgressView.xaml 的交互逻辑
    /// </summary>
    public partial class AppProgressView : Window
    {
        public AppProgressView()
        {
            InitializeComponent();
        }
    }
}
