/*
 * Bindable record of one sync progress event, holding the current file name, its result status and
 * a remark, for display in a result list. Each setter stores the value and raises PropertyChanged
 * with the property's name on every assignment, even when the value is unchanged.
 */
using AppTransUI.Model.Entity;

namespace AppTransUI.ViewModel
{
    public class RsultInfoEntityViewModel : ViewModelBase
    {
        /// <summary>
        /// 当前记录文件名称。
        /// </summary>
        private string _progressEventName;

        /// <summary>
        /// 同步结果状态，主要有Start（开始）、Success（成功）、Failed（失败）、Ignore（忽略）、None（未知）
        /// </summary>
        private string _resultType;

        /// <summary>
        /// 成功后带出2个参数（路径，应用名称［文档没有相关名称］）。
        /// </summary>
        private string _resultRemark;

        public string ProgressEventName
        {
            get { return _progressEventName; }
            set { _progressEventName = value; this.OnPropertyChanged("ProgressEventName"); }
        }

        public string ResultType
        {
            get { return _resultType; }
            set { _resultType = value; this.OnPropertyChanged("ResultType"); }
        }

        public string ResultRemark
        {
            get { return _resultRemark; }
            set { _resultRemark = value; this.OnPropertyChanged("ResultRemark"); }
        }
    }
}
