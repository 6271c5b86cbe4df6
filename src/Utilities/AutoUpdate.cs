/*
 * Checks for a newer version of the running application by having a separate helper executable
 * fetch an update manifest into a per-user cache folder, then reading that manifest. CheckUpdate
 * deletes the old manifest and restarts calriVioUpdate.exe. It waits for the helper to appear in
 * the process list, sends "ready" until the helper answers over the "DownLoadFile" pipe channel,
 * then sends an XML request with the cache file path and the update URI. The helper's text reply
 * becomes an UpdateStatueEnum, and if a manifest was written, the newest entry above the local
 * version is returned. DownFile performs a direct HTTP download with a similar status mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppTransUI.Model.Entity;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Diagnostics;
using ToolsHelper.Tool;
using System.Threading;
using System.Management;
using NamePipe;
using ToolsHelper.SysLog;

namespace AppTransUI.Utilities
{
    /// <summary>
    /// 自动更新类：检测服务器上是否有新的文件。
    /// </summary>
    public class AutoUpdate : IDisposable
    {
        /// <summary>
        /// Holds the single instance returned by getInstence, created on the first call and reused
        /// after that.
        /// </summary>
        private static AutoUpdate _instence = null;

        /// <summary>
        /// Private so that instances can only be obtained through getInstence.
        /// </summary>
        private AutoUpdate()
        { 
        }
        /// <summary>
        /// create AutoUpdate instance.
        /// </summary>
        /// <returns></returns>
        public static AutoUpdate getInstence()
        {
            if (_instence == null)
            {
                _instence = new AutoUpdate();
                return _instence;
            }
            else
            {
                return _instence;
            }
        }
        /// <summary>
        /// Get update info.
        /// </summary>
        /// <param name="updateItem"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        internal void GetUpdateInfo(ref UpdateInfo updateItem, out UpdateStatueEnum response, string UpdatePath)
        {
            // updateItem is replaced only when the manifest yields a newer entry; otherwise the
            // caller's value comes back unchanged.
            CheckUpdate(ref updateItem, out response, UpdatePath);
        }
        /// <summary>
        /// Check update.
        /// </summary>
        /// <param name="updateItem"></param>
        /// <param name="response"></param>
        private void CheckUpdate(ref UpdateInfo updateItem, out UpdateStatueEnum response, string UpdatePath)
        {

            // GetUpdateCachePath creates the cache directory if needed, so the helper can write
            // update.xml there.
            string LocalFilePath = Path.Combine(GetUpdateCachePath(), "update.xml");
            // Deleting the old manifest first means that any update.xml found later was written
            // during this check; if it cannot be deleted, the check reports Failed without
            // starting the helper.
            bool isDelete = true;
            if (File.Exists(LocalFilePath))
            {
                try
                {
                    File.Delete(LocalFilePath);
                }
                catch
                {
                    isDelete=false;
                }
            }
            if (isDelete)
            {
                // The helper must sit in the application's base directory; if it is missing, the
                // result is Failed.
                string calriVioUpdatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "calriVioUpdate.exe");
                if (File.Exists(calriVioUpdatePath))
                {
                    // Ends any running helper so that only the process started below answers on
                    // the channel.
                    Process[] updateProcessArray = Process.GetProcessesByName("calriVioUpdate");
                    foreach (Process pr in updateProcessArray)
                    {
                        pr.Kill();
                    }

                    Process p = Process.Start(new ProcessStartInfo(calriVioUpdatePath)
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        Arguments =
                              "calriVioUpdate"

                    });

                    // SecurityElement.Escape turns XML special characters such as '&' into
                    // entities like "&amp;", so paths or URIs containing them still give a
                    // well-formed request.
                    string updateEntity = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                          "<plist>" +
                                          "<FilePath>" + System.Security.SecurityElement.Escape(LocalFilePath) + "</FilePath>" +
                                          "<URI>" + System.Security.SecurityElement.Escape(UpdatePath) + "</URI>" +
                                          "</plist>";

                    IInterProcessConnection channel = null;
                    {
                        string result = "";
                        int i = 0;
                        bool isUpdateStart = false;
                        // Polls WMI about once a second for up to nine checks: i runs from 1 to 9
                        // and the loop exits when it reaches 10. Finding the process leaves the
                        // loop at once.
                        while (true)
                        {
                            i++;
                            if(i>=10)
                            {
                                break;
                            }
                            // Matches the image name exactly, so a helper running under a
                            // different file name would not be detected.
                            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where Name=\"calriVioUpdate.exe\""))
                            {
                                using (ManagementObjectCollection collection = searcher.Get())
                                {
                                    if (collection.Count > 0)
                                    {
                                        isUpdateStart = true;
                                        break;
                                    }
                                }
                            }
                            if (isUpdateStart)
                            {
                                Thread.Sleep(1000);
                                break;
                            }
                            Thread.Sleep(1000);
                        }
                        if (isUpdateStart)
                        {
                            try
                            {
                                // Channel name and server "." (the local machine) must match what
                                // the helper listens on.
                                channel = new ClientPipeConnection("DownLoadFile", ".");
                                string flagMsg="";
                                i=0;
                                isUpdateStart=false;
                                // Handshake of up to five attempts 500 ms apart (i = 1..5, exit at
                                // 6). Each attempt opens, writes "ready", reads and closes.
                                // Exceptions are swallowed so the helper has time to open its end.
                                while (flagMsg != "ready")
                                {
                                    i++;
                                    if (i >= 6)
                                        break;
                                    try
                                    {
                                        channel.Connect();
                                        channel.Write("ready");
                                        flagMsg = channel.Read();
                                        channel.Close();
                                        if (flagMsg == "ready")
                                        {
                                            isUpdateStart = true;
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                        flagMsg ="";
                                    }
                                    
                                    Thread.Sleep(500);
                                }
                                // After the handshake come two separate connections: one sends the
                                // request and reads the status word, and the other sends "quit"
                                // without reading a reply.
                                if (isUpdateStart)
                                {

                                    channel.Connect();
                                    channel.Write(updateEntity);
                                    result = channel.Read();
                                    channel.Close();
                                    channel.Connect();
                                    channel.Write(@"quit");
                                    channel.Close();
                                }
                                else
                                {
                                    // The handshake failed, so the helper is stopped; result stays
                                    // empty and maps to Failed below.
                                    channel.Dispose();
                                    if (!p.HasExited)
                                        p.Kill();
                                }

                            }
                            catch(Exception ex)
                            {
                                // Any failure while talking to the helper is logged and the helper
                                // is killed; result may still be empty, which gives Failed.
                                if (channel != null)
                                    channel.Dispose();
                                LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.Error);
                                if (!p.HasExited)
                                    p.Kill();
                            }
                            // Maps the helper's reply word to the enum; an empty or unknown reply
                            // becomes Failed.
                            switch (result)
                            {
                                case "Success":
                                    response= UpdateStatueEnum.Success;
                                    break;
                                case "Failed":
                                    response= UpdateStatueEnum.Failed;
                                    break;
                                case "NoNetwork":
                                    response= UpdateStatueEnum.NoNetwork;
                                    break;
                                case "NetworkNotAllowAccess":
                                    response= UpdateStatueEnum.NetworkNotAllowAccess;
                                    break;
                                case "ServerRespondError":
                                    response= UpdateStatueEnum.ServerRespondError;
                                    break;
                                case "BadRequest":
                                    response= UpdateStatueEnum.BadRequest;
                                    break;
                                default:
                                    response = UpdateStatueEnum.Failed;
                                    break;
                            }
                            // The manifest is parsed whatever the response was. A reply of
                            // "Success" with no file present leaves updateItem unchanged.
                            if (File.Exists(LocalFilePath))
                            {
                                // Returns null when no entry is newer than the running version;
                                // GetlatestUpdate accepts null.
                                List<UpdateInfo> localUpdateInfoList = ParseUpdateXml(LocalFilePath);
                                this.GetlatestUpdate(localUpdateInfoList, ref updateItem);
                                return;
                            }
                        }
                        else
                        {
                            // The helper never showed up in the process query within the polling
                            // window, so the started process is killed if it is still running.
                            if (!p.HasExited)
                                p.Kill();
                            response = UpdateStatueEnum.Failed;
                            return;
                        }
                    }
                }
                else
                {
                    response = UpdateStatueEnum.Failed;
                    return;
                }
            }
            else
            {
                response = UpdateStatueEnum.Failed;
            }
        }
        /// <summary>
        /// Get local app version.
        /// </summary>
        /// <returns></returns>
        private Version GetLocalAppVersion()
        {
            // Scans the assemblies loaded in the current AppDomain for one whose simple name
            // equals ProgramAppName and takes the version of the first match.
            Version tempVersion = null;
            Assembly[] arrayAssembly = AppDomain.CurrentDomain.GetAssemblies();
            IEnumerable<Version> versions = arrayAssembly.Where(ass => ass.GetName().Name == ToolsHelper.RegisterInfo.SoftwareInfo.ProgramAppName).Select(ass => ass.GetName().Version);
            if (versions != null)
            {
                tempVersion = versions.First();
            }
            return tempVersion;
        }
        /// <summary>
        /// Get the latest update info.
        /// </summary>
        /// <param name="updateList"></param>
        /// <param name="updateItem"></param>
        private void GetlatestUpdate(List<UpdateInfo> updateList,ref UpdateInfo updateItem)
        {
            // The baseline date means that entries dated earlier are never chosen. Because the
            // comparison is <=, an entry that ties on UpdateDateTime replaces an earlier one in
            // the list, so the last of equally dated entries wins.
            DateTime maxUpdateTime = new DateTime(1900, 1, 1, 0, 0, 0);  
            if (updateList != null && updateList.Count > 0)
            {
                foreach (UpdateInfo item in updateList)
                {
                    if (maxUpdateTime <= item.UpdateDateTime)
                    {
                        maxUpdateTime = item.UpdateDateTime;
                        updateItem = item;
                        GC.Collect();
                    }
                }
            }
        }
        /// <summary>
        /// Synchronous HTTP download of StrUri into FilePath, with the outcome reported through
        /// response.
        /// </summary>
        public void DownFile(string FilePath, string StrUri,out UpdateStatueEnum response)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(StrUri);
            HttpWebResponse hwp = null;
            string errStatus = "";
            try
            {
                // GetResponse throws WebException both for network failures and for HTTP error
                // statuses (ProtocolError). Only the status name is kept for the mapping below;
                // other exception types propagate to the caller.
                hwp = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                errStatus = ex.Status.ToString();
                hwp = null;
            }
            if (hwp != null)
            {
                // ContentLength is -1 when the server sends no length header.
                long fileLength = hwp.ContentLength;
                long downSize = 0;
                try
                {
                    using (hwp)
                    using (Stream stream = hwp.GetResponseStream())
                    using (Stream fst = new FileStream(FilePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                    {
                        // Copies in chunks of at most 1024 bytes. DoEvents keeps the WinForms
                        // message loop responsive while this blocking loop runs on the calling
                        // thread.
                        byte[] buffer = new byte[1024];
                        int size = stream.Read(buffer, 0, buffer.Length);
                        while (size > 0)
                        {
                            // Running byte total checked against the header after the loop. For
                            // example, if the header says 2048 and the stream ends after 1500
                            // bytes, the result is Failed.
                            downSize = size + downSize;
                            Application.DoEvents();
                            fst.Write(buffer, 0, size);
                            size = stream.Read(buffer, 0, buffer.Length);
                        }
                    }
                    // 长度未知(-1)时无法核对
                    response = fileLength < 0 || downSize == fileLength ? UpdateStatueEnum.Success : UpdateStatueEnum.Failed;
                }
                catch (IOException)
                {
                    // 连接中断或文件无法写入
                    response = UpdateStatueEnum.Failed;
                }
            }
            else
            { 
                // WebExceptionStatus names map as follows: NameResolutionFailure gives NoNetwork,
                // ProtocolError (an HTTP error status) gives ServerRespondError, and
                // ConnectFailure gives NetworkNotAllowAccess. Anything else, such as Timeout,
                // gives Failed.
                if(errStatus == "NameResolutionFailure")
                    response=UpdateStatueEnum.NoNetwork;
                else
                    if(errStatus == "ProtocolError")
                        response =UpdateStatueEnum.ServerRespondError;
                else
                    if(errStatus == "ConnectFailure")
                        response =UpdateStatueEnum.NetworkNotAllowAccess;
                else
                        response = UpdateStatueEnum.Failed;
            }
        }
        
        /// <summary>
        /// Parse update.xml and create a list of update.
        /// </summary>
        /// <param name="LocalConfPath"></param>
        /// <returns></returns>
        private List<UpdateInfo> ParseUpdateXml(string LocalConfPath)
        {
            // Keeps only update elements whose parent software element has a trimmed name
            // attribute equal to ProgramAppName and whose version is greater than the running
            // assembly's. GetLocalAppVersion runs again for each element tested.
            XDocument doc = XDocument.Load(LocalConfPath);
            // Version compares each component numerically, so "1.2.10" counts as newer than
            // "1.2.9", which plain string comparison would not give.
            IEnumerable<XElement> elements = doc.Root.Elements("software").Elements("update").Where(e => e.Parent.Attribute("name").Value.Trim() == ToolsHelper.RegisterInfo.SoftwareInfo.ProgramAppName &&
                new Version(e.Element("version").Value) > GetLocalAppVersion());
            List<UpdateInfo> list = null;
            UpdateInfo info = null;
            // With no qualifying entries, the method returns null rather than an empty list.
            if (elements != null && elements.Count() > 0)
            {
                list = new List<UpdateInfo>();
                foreach (XElement item in elements)
                {
                    // Each entry is expected to have name, version, mustupdate, uri and remark
                    // children and a datetime attribute, since these are read without checks.
                    info = new UpdateInfo()
                    {
                        AppName = item.Element("name").Value.Trim(),
                        AppVersion = new Version(item.Element("version").Value.Trim())
                    };
                    try
                    {
                        // A missing or unparseable datetime falls back to the current time, which
                        // makes that entry likely to win in GetlatestUpdate.
                        info.UpdateDateTime = Convert.ToDateTime(item.Attribute("datetime").Value.Trim());
                    }
                    catch
                    {
                        info.UpdateDateTime = DateTime.Now;
                    }
                    try
                    {
                        info.ReleaseDateTime = Convert.ToDateTime(item.Element("release_date").Value.Trim());
                    }
                    catch
                    {
                        info.ReleaseDateTime = DateTime.Now;
                    }
                    // Only the exact text "1", after trimming, marks an update as mandatory.
                    info.MustUpdate = item.Element("mustupdate").Value.Trim() == "1";
                    info.UpdateURI = item.Element("uri").Value.Trim();
                    // The raw datetime attribute serves as the key for finding this entry's
                    // release log.
                    info.ReleaseLogList = GetUpdateLog(item.Attribute("datetime").Value.Trim(), item);
                    info.Remark = item.Element("remark").Value.Trim();

                    list.Add(info);
                }
            }
            return list;
        }
        /// <summary>
        /// Get update release log.
        /// </summary>
        /// <param name="datetime"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private List<ReleaseLog> GetUpdateLog(string datetime, XElement e)
        {
            List<ReleaseLog> list = null;
            ReleaseLog log = null;
            string language=LanguageResManager.Culture;
           
            // The XPath starts with "//" and so searches the whole document rather than only under
            // e. Any update elements that share this datetime contribute their content entries to
            // the list. The language comes from LanguageResManager.Culture.
            var items = e.XPathSelectElements("//update[@datetime='" + datetime + "']/release_log/content[@language='"+language+"']").Select(item => item);
            //如果根据当前语言无法获取update.xml文件中的日志，那么就选择英文信息
            if (items == null || items.Count() == 0)
            {
                items = e.XPathSelectElements("//update[@datetime='" + datetime + "']/release_log/content[@language='en-US']").Select(item => item);
            }
            // Returns null when neither the current language nor en-US has entries.
            if (items != null && items.Count() > 0)
            {
                list = new List<ReleaseLog>();
                foreach (XElement item in items)
                {
                    // Display is true only when the attribute is exactly "true" after trimming.
                    log = new ReleaseLog()
                    {
                        LogType = item.Attribute("type").Value.Trim(),
                        Display = item.Attribute("display").Value.Trim() == "true",
                        Detail = item.Value.Trim()
                    };
                    list.Add(log);
                }
            }
            return list;
        }
        /// <summary>
        /// get update file cache path.
        /// </summary>
        /// <returns></returns>
        internal string GetUpdateCachePath()
        {
            string CachePath = "";
            // Reads the current user's AppData folder from the Shell Folders registry key. The
            // result is AppData\calriVio\<executable name up to its first dot>\AutoUpdate; for
            // example, "App.Trans.exe" gives "App". When the key or value is missing,
            // %TEMP%\calriVio\<ProgramAppName>\AutoUpdate is used instead.
            Register reg = new Register(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders\", RegDomain.CurrentUser);
                if (reg.IsSubKeyExist())
                {
                    object temp=reg.ReadRegeditKey("AppData");
                    if (temp != null)
                    {
                        CachePath = Path.Combine(temp.ToString(), "calriVio");
                        CachePath = Path.Combine(CachePath, AppDomain.CurrentDomain.FriendlyName.Split('.')[0]);
                    }
                    else
                    {
                        CachePath = Path.Combine(Environment.GetEnvironmentVariables()["TEMP"].ToString(), "calriVio");
                        CachePath = Path.Combine(CachePath, ToolsHelper.RegisterInfo.SoftwareInfo.ProgramAppName);
                    }
                }
                else
                {
                    CachePath = Path.Combine(Environment.GetEnvironmentVariables()["TEMP"].ToString(), "calriVio");
                    CachePath = Path.Combine(CachePath, ToolsHelper.RegisterInfo.SoftwareInfo.ProgramAppName);
                }
            CachePath = Path.Combine(CachePath, "AutoUpdate");
            // Created on demand so that callers can write into the returned folder at once.
            if (!Directory.Exists(CachePath))
            {
                Directory.CreateDirectory(CachePath);
            }
            return CachePath;
        }
        /// <summary>
        /// Get Local Update Info.
        /// </summary>
        private void GetLocalUpdateInfo()
        {

        }
        /// <summary>
        /// Write Update To Xml.
        /// </summary>
        private void WriteUpdateXml()
        {
          
        }
        #region IDisposable 成员

        /// <summary>
        /// Delegates to OnDispose, which does nothing here; subclasses can override it to release
        /// resources.
        /// </summary>
        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnDispose()
        {
        }
        #endregion
    }
}
