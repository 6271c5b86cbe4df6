/*
 * Holds the fixed web and mail addresses that other code opens, each kept in a private field with
 * a preset value and exposed through a property.
 */
namespace AppTransUI.Model.Entity
{
    public class UrlEntity
    {
        /// <summary>
        /// Each new instance starts from the preset values below, and a setter changes the value
        /// only for that instance.
        /// </summary>
        public UrlEntity() { }

        #region 属性变量定义
        private string _cNetPage = @"http://download.cnet.com/AppTrans/3000-18546_4-75755185.html#rateit";
        /// <summary>
        ///访问 CNet页面
        /// </summary>
        public string CNetPage
        {
            get { return _cNetPage; }
            set { _cNetPage = value; }
        }
        private string _faceBookPage = @"http://www.facebook.com/examplevendor";
        /// <summary>
        /// 访问FaceBook主页
        /// </summary>
        public string FaceBookPage
        {
            get { return _faceBookPage; }
            set { _faceBookPage = value; }
        }
        private string _iTunesDownLoadUrl = @"http://www.apple.com/itunes/download/";
        /// <summary>
        /// 下载ITunes
        /// </summary>        
        public string ITunesDownLoadUrl
        {
            get { return _iTunesDownLoadUrl; }
            set { _iTunesDownLoadUrl = value; }
        }
        private string _homePage = @"http://www.vendor.example/";
        /// <summary>
        /// 主页
        /// </summary> 
        public string HomePage
        {
            get { return _homePage; }
            set { _homePage = value; }
        }
        /// <summary>
        /// A mailto: address opens the user's mail client rather than a web page.
        /// </summary>
        private string _email = "mailto:support@vendor.example";
        /// <summary>
        /// 发送支持问题邮件
        /// </summary>
        public string Email
        {
            // Email has no setter, so its value always stays the preset one.
            get { return _email; }
        }

        private string _downFullVersionUrl = "http://www.vendor.example/product/full-pack.htm";
        /// <summary>
        /// 从在线页面打开商店购买
        /// </summary>
        public string DownFullVersionUrl
        {
            get { return _downFullVersionUrl; }
            set { _downFullVersionUrl = value; }
        }
        #endregion
    }
}
