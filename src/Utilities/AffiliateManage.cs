/*
 * Decides at startup whether the program runs as a distribution channel build, and keeps the
 * channel's link texts for later lookups. AffiliateInit reads Channel.data from a calriVioConfig
 * folder under the app data path, first copying it from the executable's folder when it is missing
 * or unreadable. It parses the file as a plist dictionary, checks the GenerateStr and
 * ProductTypeStr tags, then runs VerifyAffiliateData, and on success fills AffiliationItem.
 * GetAffiliateReplaceURL reads from that item, so AffiliateInit must run first. IsAffiliate and
 * AffiliationItem are static state shared by all callers.
 */
namespace AppTransUI.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using ToolsHelper;
    using ToolsHelper.Plist;
    using ToolsHelper.SysLog;
    using ToolsHelper.Tool;

    /// <summary>
    /// 分销管理
    /// </summary>
    public static class AffiliateManage
    {
        #region Fields

        /// <summary>
        /// 分销数据模型
        /// </summary>
        private static AffiliationModel _affiliationItem;

        /// <summary>
        /// 是否为分销渠道
        /// </summary>
        public static bool IsAffiliate;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the affiliation item.
        /// </summary>
        public static AffiliationModel AffiliationItem
        {
            get
            {
                // Stays null until a successful AffiliateInit, and a later failed run does not
                // reset it.
                return _affiliationItem;
            }

            set
            {
                _affiliationItem = value;
            }
        }

        /// <summary>
        /// 加密方法 - 密钥
        /// </summary>
        private static string Key
        {
            get
            {
                return "AFFILIATE_KEY_PLACEHOLDER";
            }
        }

        /// <summary>
        /// 加密方法 - IV
        /// </summary>
        private static string IV
        {
            get
            {
                return "AFFILIATE_IV_PLACEHOLDER";
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// 分销初始化
        /// </summary>
        public static void AffiliateInit()
        {
            // An empty app data path ends the method at once and leaves IsAffiliate and
            // AffiliationItem as they were before the call.
            string AppDataDir = CommonTools.GetAPPDATAPath();
            if (string.IsNullOrEmpty(AppDataDir))
            {
                return;
            }

            string mobiePath = Path.Combine(AppDataDir, "calriVioConfig");
            // Creating the folder first lets the copy into it succeed on a first run.
            if (!Directory.Exists(mobiePath))
            {
                Directory.CreateDirectory(mobiePath);
            }

            string mobieChannelPath = Path.Combine(mobiePath, "Channel.data");
            object channelInforObject = null;
            bool isCreateChannelFile = false;
            // The local copy is preferred. The file beside the executable is copied in only when
            // the local one is missing or cannot be read as a plist.
            if (File.Exists(mobieChannelPath))
            {
                channelInforObject = ReadChannelFileData(mobieChannelPath);

                // Channel文件存在，但是读取结果异常，尝试重新创建
                if (channelInforObject == null)
                {
                    // 历史文件损坏
                    LogMessager.WriteInfo("History File Damage!");
                    // Recopying replaces the damaged file. If the copy fails, channelInforObject
                    // stays null and the method ends in the invalid-file branch below.
                    isCreateChannelFile = CreateChannelToiMobieConfig(mobieChannelPath);
                    if (isCreateChannelFile)
                    {
                        channelInforObject = ReadChannelFileData(mobieChannelPath);
                    }
                }
            }
            else
            {
                LogMessager.WriteInfo("Create calriVio Config File!");

                // Channel File不存在
                isCreateChannelFile = CreateChannelToiMobieConfig(mobieChannelPath);
                if (isCreateChannelFile)
                {
                    channelInforObject = ReadChannelFileData(mobieChannelPath);
                }
            }

            // Only a plist whose root reads as a string-keyed dictionary counts. Any other root
            // type, or null from a failed read or copy, sets IsAffiliate to false.
            if (channelInforObject != null && channelInforObject is Dictionary<string, object>)
            {
                Dictionary<string, object> channelDataDict = channelInforObject as Dictionary<string, object>;

                #region 校验生成标识

                ///验证分销生成标识
                if (channelDataDict.ContainsKey("GenerateStr"))
                {
                    // A missing GenerateStr key skips this check entirely. Only a present key
                    // whose text is not exactly "Windows" rejects the channel, and a null value
                    // compares as empty.
                    string generateStr = channelDataDict["GenerateStr"] != null ? channelDataDict["GenerateStr"].ToString() : "";
                    if (generateStr != "Windows")
                    {
                        IsAffiliate = false;
                        channelInforObject = null;
                        return;
                    }
                }

                #endregion 校验生成标识

                #region 校验产品类型

                ///验证产品类型
                if (channelDataDict.ContainsKey("ProductTypeStr"))
                {
                    // As with GenerateStr, an absent ProductTypeStr passes. Any value other than
                    // "AppTrans" returns early without touching AffiliationItem.
                    string productTypeStr = channelDataDict["ProductTypeStr"] != null ? channelDataDict["ProductTypeStr"].ToString() : "";
                    if (productTypeStr != "AppTrans")
                    {
                        IsAffiliate = false;
                        channelInforObject = null;
                        return;
                    }
                }

                #endregion 校验产品类型

                #region 执行本地数据校验
                // 执行本地数据校验
                if (channelDataDict.ContainsKey("Data"))
                {
                    // The Data entry holds the expected encrypted token. The whole dictionary is
                    // passed along because the fragments the token is rebuilt from sit in the
                    // other entries.
                    object channelVerifyData = channelDataDict["Data"];
                    IsAffiliate = VerifyAffiliateData(channelVerifyData, channelDataDict);
                }
                else
                {
                    IsAffiliate = false;
                } 
                #endregion 执行本地数据校验

                // 校验结果输出Log
                LogMessager.WriteInfo("Affiliate Verify Result:" + IsAffiliate);

                if (IsAffiliate)
                {
                    LogMessager.WriteInfo("------------------------Affiliate Log Message---------------------------");
                    // A fresh model replaces any earlier one. Keys absent from the file keep the
                    // model's empty-string defaults, and values are stored raw, still carrying any
                    // index prefix that GetAffiliateReplaceURL strips later.
                    AffiliationItem = new AffiliationModel();
                    if (channelDataDict.ContainsKey("ProductTypeStr"))
                    {
                        AffiliationItem.ProductName = channelDataDict["ProductTypeStr"] != null ? channelDataDict["ProductTypeStr"].ToString() : "";
                    }

                    if (channelDataDict.ContainsKey("VersionStr"))
                    {
                        AffiliationItem.ProductVersion = channelDataDict["VersionStr"] != null ? channelDataDict["VersionStr"].ToString() : "";
                    }

                    if (channelDataDict.ContainsKey("CreateTimeStr"))
                    {
                        AffiliationItem.CreateTimeText = channelDataDict["CreateTimeStr"] != null ? channelDataDict["CreateTimeStr"].ToString() : "";
                    }

                    #region URL相关参数

                    // 购买URL
                    if (channelDataDict.ContainsKey("BuyURL"))
                    {
                        AffiliationItem.BuyURL = channelDataDict["BuyURL"] != null ? channelDataDict["BuyURL"].ToString() : "";
                    }

                    // 使用指南标题
                    if (channelDataDict.ContainsKey("GuideStr"))
                    {
                        AffiliationItem.GuideText = channelDataDict["GuideStr"] != null ? channelDataDict["GuideStr"].ToString() : "";
                    }

                    // 使用指南URL
                    if (channelDataDict.ContainsKey("GuideURL"))
                    {
                        AffiliationItem.GuideURL = channelDataDict["GuideURL"] != null ? channelDataDict["GuideURL"].ToString() : "";
                    }

                    // 联系我们标题
                    if (channelDataDict.ContainsKey("ContactStr"))
                    {
                        AffiliationItem.ContactText = channelDataDict["ContactStr"] != null ? channelDataDict["ContactStr"].ToString() : "";
                    }

                    // 联系我们URL
                    if (channelDataDict.ContainsKey("ContactURL"))
                    {
                        AffiliationItem.ContactURL = channelDataDict["ContactURL"] != null ? channelDataDict["ContactURL"].ToString() : "";
                    }

                    // 获取产品信息
                    if (channelDataDict.ContainsKey("ProductPageURL"))
                    {
                        AffiliationItem.ProductPageURL = channelDataDict["ProductPageURL"] != null ? channelDataDict["ProductPageURL"].ToString() : "";
                    }

                    // HomePage标题
                    if (channelDataDict.ContainsKey("HomePageStr"))
                    {
                        AffiliationItem.HomePageText = channelDataDict["HomePageStr"] != null ? channelDataDict["HomePageStr"].ToString() : "";
                    }

                    // HomePage URL
                    if (channelDataDict.ContainsKey("HomePageURL"))
                    {
                        AffiliationItem.HomePageURL = channelDataDict["HomePageURL"] != null ? channelDataDict["HomePageURL"].ToString() : "";
                    }

                    // 获取支持
                    if (channelDataDict.ContainsKey("SupportStr"))
                    {
                        AffiliationItem.SupportText = channelDataDict["SupportStr"] != null ? channelDataDict["SupportStr"].ToString() : "";
                    }

                    // 取得支持URL
                    if (channelDataDict.ContainsKey("SupportURL"))
                    {
                        AffiliationItem.SupportURL = channelDataDict["SupportURL"] != null ? channelDataDict["SupportURL"].ToString() : "";
                    }

                    #endregion URL相关参数
                }
                else
                {
                    // On failure the parsed dictionary is emptied and a collection is forced.
                    // AffiliationItem is not cleared here.
                    channelDataDict.Clear();
                    channelInforObject = null;
                    GC.Collect();
                }
            }
            else
            {
                LogMessager.WriteInfo("Invalid Channel File!");
                IsAffiliate = false;
            }
        }

        /// <summary>
        /// 读取Channel.data 文件到Object
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>读取到的Object</returns>
        private static object ReadChannelFileData(string filePath)
        {
            object channelDataObj = null;
            try
            {
                // Any exception from the plist reader, such as one on a damaged file, is logged
                // and turned into null, which AffiliateInit treats as unreadable.
                channelDataObj = PListReadWrite.readPlist(filePath);
            }
            catch
            {
                LogMessager.WriteInfo("Read Channel.data File Is Error.");
                channelDataObj = null;
            }

            return channelDataObj;
        }

        /// <summary>
        /// 创建Channel File
        /// </summary>
        /// <param name="mobiePath">指定渠道文件路径</param>
        /// <returns>创建结果</returns>
        private static bool CreateChannelToiMobieConfig(string mobiePath)
        {
            bool isOperationSuccess = false;
            // The source is the Channel.data beside the executable, and the argument is the
            // destination in the app data folder.
            string strtupPath = GetStartupPath();

            if (string.IsNullOrEmpty(strtupPath))
            {
                // An empty startup path returns false before any file is touched.
                return (isOperationSuccess);
            }

            string channelFilePath = Path.Combine(strtupPath, "Channel.data");
            try
            {
                if (File.Exists(channelFilePath))
                {
                    // File.Copy without overwrite throws when the destination exists, so an old or
                    // damaged copy is deleted first.
                    if (File.Exists(mobiePath))
                    {
                        // 文件已经存在
                        File.Delete(mobiePath);
                    }
                    File.Copy(channelFilePath, mobiePath);
                    isOperationSuccess = true;
                }
                else
                {
                    // A missing source file returns false without logging, and AffiliateInit then
                    // reports an invalid channel file.
                    isOperationSuccess = false;
                }
            }
            catch (Exception ex)
            {
                isOperationSuccess = false;
                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.@Error);
            }

            return (isOperationSuccess);
        }

        /// <summary>
        /// 获取当前AppTrans可执行程序所在目录
        /// </summary>
        /// <returns>
        /// 目录路径
        /// </returns>
        private static string GetStartupPath()
        {
            string fileStartupPath = "";
            try
            {
                // The Windows Forms startup path is tried first. If it throws or is empty, the
                // AppDomain base directory is used, and if both fail the empty string makes
                // CreateChannelToiMobieConfig return false.
                fileStartupPath = System.Windows.Forms.Application.StartupPath;
            }
            catch (Exception)
            {
                LogMessager.WriteInfo("Application.StartupPath Error!");
            }

            if (string.IsNullOrEmpty(fileStartupPath))
            {
                try
                {
                    fileStartupPath = AppDomain.CurrentDomain.BaseDirectory;
                }
                catch (Exception)
                {
                    LogMessager.WriteInfo("AppDomain.CurrentDomain.BaseDirectory Error!");
                }
            }

            return fileStartupPath;
        }

    /// <summary>
    /// 验证分销数据
    /// </summary>
    /// <param name="Data">验证数据</param>
    /// <param name="dictElement">Key-Value</param>
    /// <returns>验证结果</returns>
    public static bool VerifyAffiliateData(object Data, Dictionary<string, object> dictElement)
    {
        bool result = false;

        if (dictElement == null)
        {
            return false;
        }

        if (Data == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(Data.ToString()))
        {
            LogMessager.WriteInfo("Channel File Missing Verify Data");
            result = false;
            return result;
        }

        int elementsCount = dictElement.Count;
        // fragments is sized to the entry count, so valid indexes run from 0 to count - 1. For
        // example, entries "1,,B", "0,,A" and Data give a count of 3, fragments becomes ["A", "B",
        // null], and the joined text is "AB".
        string[] fragments = new string[elementsCount];
        foreach (var ele in dictElement)
        {
            if (ele.Value == null)
            {
                continue;
            }

            string value = ele.Value.ToString();
            // Only values containing ",," are fragments. All others, including plain tags such as
            // GenerateStr, are skipped.
            if (!value.Contains(",,"))
            {
                continue;
            }

            // ",," becomes '|' so a single-character split yields the index and the text. Only the
            // part before any further separator is kept, so "2,,x,,y" stores "x" at index 2.
            string valuetemp = value.Replace(",,", "|");
            string[] arrtemp = null;
            try
            {
                arrtemp = valuetemp.Split('|');
                int index = Convert.ToInt32(arrtemp[0]);
                fragments[index] = arrtemp[1];
            }
            catch (Exception ex)
            {
                // A non-numeric prefix or an index outside the array throws, and the catch only
                // logs it, so that entry is dropped and the loop goes on.
                LogMessager.WriteInfo("unkonw Exception:" + ex.Message);
            }
        }

        // With an empty dictionary the array has no slots and the result stays false.
        if (fragments != null && fragments.Count() > 0)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in fragments)
            {
                // Empty slots are skipped, so gaps in the index sequence close up in the joined
                // text.
                if (!string.IsNullOrEmpty(item))
                {
                    sb.Append(item);
                }
            }

            // The joined fragments are encrypted and must equal the stored Data text exactly. If
            // nothing was joined, CreateEncryptData returns null, which never equals Data's
            // non-empty text, so the result is false.
            string dataStr = AffiliateManage.CreateEncryptData(sb.ToString());
            if (dataStr == Data.ToString())
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }

        LogMessager.WriteInfo("Verify Result:" + result);

        return result;
    }

        /// <summary>
        /// 生成验证加密数据
        /// </summary>
        /// <param name="EnterData">明文数据</param>
        /// <returns>加密后数据</returns>
        private static string CreateEncryptData(string EnterData)
        {
            string result = "";

            // Empty input gives null instead of calling AESManage, so an empty fragment set can
            // never match a stored token.
            if (!string.IsNullOrEmpty(EnterData))
            {
                result = AESManage.AESEncrypt(EnterData, true);
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// 获取Affiliate替换文本
        /// </summary>
        /// <param name="replaceEnum">替换枚举</param>
        /// <returns>值</returns>
        public static string GetAffiliateReplaceURL(ReplaceEnum replaceEnum)
        {
            string result = "";

            // With no AffiliationItem, either because AffiliateInit has not run or because it
            // never succeeded, every lookup logs and returns an empty string.
            if (AffiliationItem != null)
            {
                switch (replaceEnum)
                {
                    case ReplaceEnum.Buy:
                        result = AffiliationItem.BuyURL;
                        break;
                    case ReplaceEnum.GuideT:
                        result = AffiliationItem.GuideText;
                        break;

                    case ReplaceEnum.GuideU:
                        result = AffiliationItem.GuideURL;
                        break;
                    case ReplaceEnum.ContactT:
                        result = AffiliationItem.ContactText;
                        break;

                    case ReplaceEnum.ContactU:
                        result = AffiliationItem.ContactURL;
                        break;
                    case ReplaceEnum.HomePageT:
                        result = AffiliationItem.HomePageText;
                        break;

                    case ReplaceEnum.HomePageU:
                        result = AffiliationItem.HomePageURL;
                        break;
                    case ReplaceEnum.SupportT:
                        result = AffiliationItem.SupportText;
                        break;

                    case ReplaceEnum.SupportU:
                        result = AffiliationItem.SupportURL;
                        break;

                    case ReplaceEnum.ProductPageU:
                        result = AffiliationItem.ProductPageURL;
                        break;

                    // Any ReplaceEnum value not listed above leaves the result empty.
                    default:
                        break;
                }
            }
            else
            {
                LogMessager.WriteInfo("Init Affiliate File Is Error!");
                result = "";
            }

            // Null or empty field values are returned as they are. Others go through
            // GetChannelRealText to drop an index prefix.
            if (!string.IsNullOrEmpty(result))
            {
                // Affiliate转换正常文件
                result = GetChannelRealText(result);
            }

            return result;
        }

        /// <summary>
        /// 获取渠道正常文本
        /// </summary>
        /// <param name="text">转换前文本</param>
        /// <returns></returns>
        private static string GetChannelRealText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                // Text of the form index,,value keeps only the part after the first ",," up to any
                // next separator, so "4,,Help" becomes "Help" and "4,," becomes empty. Because
                // ",," is turned into '|' before the split, a '|' already in the text also counts
                // as a separator.
                if (text.Contains(",,"))
                {
                    string _value = text.Replace(",,", "|");
                    string[] arrTemp = _value.Split('|');
                    if (arrTemp != null && arrTemp.Length > 1)
                    {
                        return arrTemp[1];
                    }

                    return "";
                }
            }

            // Text without ",," is returned unchanged, as are null and empty strings.
            return text;
        }
        #endregion Methods
    }
}
