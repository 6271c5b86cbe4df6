using System;
using System.Collections.Generic;

namespace AppTransUI.Model.Entity
{
    /// <summary>
    /// 更新信息对象
    /// </summary>
    public class UpdateInfo
    {
        /// <summary>
        /// 程序名称
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// 如果是升级，则显示需要升级到的版本。
        /// </summary>
        public Version AppVersion { get; set; }
        /// <summary>
        /// 如果是升级，指定升级的URI，用于异步下载处理
        /// </summary>
        public string UpdateURI { get; set; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 发布的时间
        /// </summary>
        public DateTime ReleaseDateTime { get; set; }
        /// <summary>
        /// 是否必须更新
        /// </summary>
        public bool MustUpdate { get; set; }
        /// <summary>
        /// 发布日志
        /// </summary>
        public List<ReleaseLog> ReleaseLogList { get; set; }

        /// <summary>
        /// 发布说明
        /// </summary>
        public string Remark { get; set; }

    }

    /// <summary>
    /// 发布日志对象
    /// </summary>
    public class ReleaseLog
    {

        /// <summary>
        /// ReleaseLog、AppLog、OtherLog
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Display { get; set; }


        /// <summary>
        /// 详细
        /// </summary>
        public string Detail { get; set; }
    }
}
