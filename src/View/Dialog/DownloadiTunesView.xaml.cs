/*
 * Defines the kinds of iTunes problem and a dialog that reports one of them. The message is looked
 * up under MSG_iTunes_ plus the enum name, so NeedUpdate reads MSG_iTunes_NeedUpdate. The download
 * button opens the iTunes download page and closes the dialog, and the header drags the window.
 */
using System.Windows;
using System.Windows.Input;
using AppTransUI.Model.Entity;
using AppTransUI.Utilities;

namespace AppTransUI.View.Dialog
{
    /// <summary>
    /// iTunes 的问题：未安装、不是正版、版本太旧
    /// </summary>
    public enum DowniTunesType
    {
        NoInstall,
        Phishing,
        NeedUpdate
    }

    /// <summary>
    /// DownloadiTunesView.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadiTunesView : Window
    {
        public DownloadiTunesView(DowniTunesType downType)
        {
            InitializeComponent();
            string title = CommonTool.SetWindowTitle();
            lblTitle.Content = title;
            this.Title = title;
            // The enum member names are part of the resource keys, so renaming a member needs a
            // matching resource entry.
            txtMessage.Text = LanguageResManager.GetResourceValue("MSG_iTunes_" + downType);
        }

        private void Download_Click(object sender, RoutedEventArgs e)
        {
            CommonTool.OpenWebPage(new UrlEntity().ITunesDownLoadUrl);
            this.Close();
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
