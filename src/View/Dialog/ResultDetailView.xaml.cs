/*
 * Dialog that lists transfer results. Its title comes from a resource key built from the result
 * type and the item kind, so Failed for documents reads ResultDetail_Title_Failed_Doc. The header
 * drags the window and the button closes it.
 */
using System.Windows;
using System.Windows.Input;
using AppTransUI.Utilities;
using CalrivioPodLib.CommonEnum;

namespace AppTransUI.View.Dialog
{
    /// <summary>
    /// ResultDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultDetailView : Window
    {
        /// <summary>
        /// 标题按列表的种类：成功或未成功的App或文档
        /// </summary>
        public ResultDetailView(ResultTypeEnum resultType, bool isApp)
        {
            InitializeComponent();
            string title = LanguageResManager.GetResourceValue("ResultDetail_Title_" + resultType + (isApp ? "_App" : "_Doc"));
            lblTitle.Content = title;
            this.Title = title;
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
