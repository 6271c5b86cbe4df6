// Stand-in for the device layer (CalrivioPodLib): moving apps and their documents from one device
// folder to another on a worker thread, with the progress events and the result list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CalrivioPodLib.Applications;
using CalrivioPodLib.CommonEnum;
using CalrivioPodLib.CPod;
using CalrivioPodLib.Transfer.Entity;
using ToolsHelper.SysLog;

namespace CalrivioPodLib.CommonEnum
{
    public enum ResultTypeEnum
    {
        Success,
        Failed,
        Skip
    }
}

namespace CalrivioPodLib.Transfer
{
    public enum ApplicationMode
    {
        USB,
        WiFi
    }
}

namespace CalrivioPodLib.Transfer.Entity
{
    /// <summary>
    /// One item's result. ReasonText is a resource key, a format string when FormatArgument is set.
    /// </summary>
    public class RsultInfoEntity
    {
        public string ProgressEventName { get; set; }
        public ResultTypeEnum ResultType { get; set; }
        public string ReasonText { get; set; }
        public object[] FormatArgument { get; set; }
    }
}

namespace CalrivioPodLib.Transfer.AppOperate
{
    public enum ArchiveTypeEnum
    {
        App,
        Document,
        All
    }

    public enum OperatingType
    {
        toDevice,
        toPC,
        toITUNES,
        Import
    }

    /// <summary>
    /// A transfer run on a worker thread. Message ids are resource keys of the program.
    /// </summary>
    public abstract class AbstractProgress
    {
        public delegate void AppAllCompleteHandle(string MessID, params object[] parms);
        public delegate void AppCofirmMessageHandle(string MessID, params object[] parms);
        public delegate void AppCompleteHandle(string MessID, ApplicationMode AppMode, string AppKey, bool IsLastDate, params object[] parms);
        public delegate void AppErrorMessageHandle(string MessID, params object[] parms);
        public delegate void AppProgressMessageHandle(int percentComplete, string status, double totalPercent);
        public delegate void AppTotalProgressMessageHandler(string messID, params object[] parms);

        /// <summary>
        /// Raised last, with the success, failure and skip counts.
        /// </summary>
        public event AppAllCompleteHandle AppAllCompleteEvent;
        /// <summary>
        /// Asks before an item is overwritten; the work waits for ResetThreadEvent.
        /// </summary>
        public event AppCofirmMessageHandle AppCofirmMessageEvent;
        public event AppCompleteHandle AppCompleteEvent;
        public event AppErrorMessageHandle AppErrorMessageEvent;
        public event AppProgressMessageHandle AppProgressMessageEvent;
        public event AppTotalProgressMessageHandler AppTotalProgressMessageEvent;

        private readonly AutoResetEvent _confirmEvent = new AutoResetEvent(false);
        private volatile bool _confirmed;
        protected volatile bool IsCancel;

        protected AbstractProgress()
        {
            RsultInfoEntityList = new List<RsultInfoEntity>();
        }

        /// <summary>
        /// Set when the last finished item succeeded.
        /// </summary>
        public bool IsSuccess { get; set; }

        public List<RsultInfoEntity> RsultInfoEntityList { get; private set; }

        public void startProgress()
        {
            Thread worker = new Thread(Run);
            worker.IsBackground = true;
            // Callers subscribe to the events right after this call: on a UI thread the work starts
            // once the current message is done, so that no event is missed.
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(state => worker.Start(), null);
            }
            else
            {
                worker.Start();
            }
        }

        /// <summary>
        /// The answer to the pending AppCofirmMessageEvent.
        /// </summary>
        public void ResetThreadEvent(bool confirmed)
        {
            _confirmed = confirmed;
            _confirmEvent.Set();
        }

        /// <summary>
        /// Stops the work at the next step; the items left are skipped.
        /// </summary>
        public void SyncCancel()
        {
            IsCancel = true;
            ResetThreadEvent(false);
        }

        protected abstract void DoWork();

        private void Run()
        {
            try
            {
                DoWork();
            }
            catch (Exception ex)
            {
                LogMessager.Write(ex.ToString(), LogMessager.LogMessageType.Error);
            }
            AppAllCompleteHandle handler = AppAllCompleteEvent;
            if (handler != null)
            {
                handler("MSG_Progress_Complete",
                    RsultInfoEntityList.Count(r => r.ResultType == ResultTypeEnum.Success),
                    RsultInfoEntityList.Count(r => r.ResultType == ResultTypeEnum.Failed),
                    RsultInfoEntityList.Count(r => r.ResultType == ResultTypeEnum.Skip));
            }
        }

        /// <summary>
        /// Asks the confirm handlers and waits for their answer; true when nobody listens.
        /// </summary>
        protected bool Confirm(string messID, params object[] parms)
        {
            AppCofirmMessageHandle handler = AppCofirmMessageEvent;
            if (handler == null)
            {
                return !IsCancel;
            }
            _confirmEvent.Reset();
            handler(messID, parms);
            _confirmEvent.WaitOne();
            return _confirmed && !IsCancel;
        }

        protected void OnAppComplete(string messID, string appKey, bool isLast)
        {
            AppCompleteHandle handler = AppCompleteEvent;
            if (handler != null)
            {
                handler(messID, ApplicationMode.USB, appKey, isLast);
            }
        }

        protected void OnAppError(string messID, params object[] parms)
        {
            AppErrorMessageHandle handler = AppErrorMessageEvent;
            if (handler != null)
            {
                handler(messID, parms);
            }
        }

        protected void OnAppProgress(int percentComplete, string status, double totalPercent)
        {
            AppProgressMessageHandle handler = AppProgressMessageEvent;
            if (handler != null)
            {
                handler(percentComplete, status, totalPercent);
            }
        }

        protected void OnAppTotalProgress(string messID, params object[] parms)
        {
            AppTotalProgressMessageHandler handler = AppTotalProgressMessageEvent;
            if (handler != null)
            {
                handler(messID, parms);
            }
        }
    }

    /// <summary>
    /// Copies the chosen part of each app folder (the app, its Documents folder, or both) from one
    /// device to the other. Result keys for an app contain "App"; those for documents don't.
    /// </summary>
    public class AppBetweenPodInstall : AbstractProgress
    {
        private const int BufferSize = 64 * 1024;
        private readonly string _fromSerialNumber;
        private readonly string _toSerialNumber;
        private readonly List<ApplicationEntry> _apps;
        private readonly ArchiveTypeEnum _archiveType;

        public AppBetweenPodInstall(string fromSerialNumber, string toSerialNumber, List<ApplicationEntry> apps, ArchiveTypeEnum archiveType)
        {
            _fromSerialNumber = fromSerialNumber;
            _toSerialNumber = toSerialNumber;
            _apps = apps;
            _archiveType = archiveType;
        }

        protected override void DoWork()
        {
            bool isApp = _archiveType != ArchiveTypeEnum.Document;
            for (int i = 0; i < _apps.Count; i++)
            {
                ApplicationEntry app = _apps[i];
                IsSuccess = false;
                if (IsCancel)
                {
                    AddResult(app, ResultTypeEnum.Skip, isApp ? "MSG_Result_AppCanceled" : "MSG_Result_DocCanceled");
                    continue;
                }
                OnAppTotalProgress("MSG_Progress_Total", i + 1, _apps.Count, app.AppName);
                try
                {
                    TransferApp(app, isApp, i);
                }
                catch (Exception ex)
                {
                    AddResult(app, ResultTypeEnum.Failed, isApp ? "MSG_Result_AppFailed" : "MSG_Result_DocFailed", ex.Message);
                    OnAppError("MSG_Error_Transfer", app.AppName, ex.Message);
                }
                OnAppComplete("MSG_Progress_ItemComplete", app.AppKey, i == _apps.Count - 1);
            }
        }

        private void TransferApp(ApplicationEntry app, bool isApp, int index)
        {
            IPod from = CIPodManager.getInstence().GetCIPodByKey(_fromSerialNumber);
            IPod to = CIPodManager.getInstence().GetCIPodByKey(_toSerialNumber);
            if (from == null || to == null)
            {
                throw new IOException("The device is no longer connected.");
            }
            string source = Path.Combine(from.Folder, "Applications", app.AppKey);
            string target = Path.Combine(to.Folder, "Applications", app.AppKey);
            string sourceDocuments = Path.Combine(source, "Documents");

            if (!isApp && !Directory.Exists(target))
            {
                AddResult(app, ResultTypeEnum.Skip, "MSG_Result_DocNoTarget");
                return;
            }
            if (!isApp && !Directory.Exists(sourceDocuments))
            {
                AddResult(app, ResultTypeEnum.Skip, "MSG_Result_DocNone");
                return;
            }
            if (isApp && Directory.Exists(target) && !Confirm("MSG_Progress_Cover", app.AppName))
            {
                AddResult(app, ResultTypeEnum.Skip, IsCancel ? "MSG_Result_AppCanceled" : "MSG_Result_AppNotCovered");
                return;
            }

            // App: the folder without Documents; Document: Documents only; All: the whole folder.
            string root = _archiveType == ArchiveTypeEnum.Document ? sourceDocuments : source;
            List<string> files = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .Where(f => _archiveType != ArchiveTypeEnum.App || !f.StartsWith(sourceDocuments + Path.DirectorySeparatorChar))
                .ToList();
            long total = files.Sum(f => new FileInfo(f).Length);
            long copied = 0;
            int lastPercent = -1;
            string status = isApp ? "MSG_Progress_CopyApp" : "MSG_Progress_CopyDocuments";
            byte[] buffer = new byte[BufferSize];
            foreach (string file in files)
            {
                string targetFile = Path.Combine(_archiveType == ArchiveTypeEnum.Document ? Path.Combine(target, "Documents") : target, file.Substring(root.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(targetFile));
                using (FileStream input = File.OpenRead(file))
                using (FileStream output = File.Create(targetFile))
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (IsCancel)
                        {
                            AddResult(app, ResultTypeEnum.Skip, isApp ? "MSG_Result_AppCanceled" : "MSG_Result_DocCanceled");
                            return;
                        }
                        output.Write(buffer, 0, read);
                        copied += read;
                        int percent = (int)(copied * 100 / total);
                        if (percent != lastPercent)
                        {
                            lastPercent = percent;
                            OnAppProgress(percent, status, (index * 100.0 + percent) / _apps.Count);
                        }
                    }
                }
            }
            OnAppProgress(100, status, (index + 1) * 100.0 / _apps.Count);
            if (isApp)
            {
                IPhoneConnector.IPhone.AddAppIcon(to.Folder, app.AppKey, app.AppName);
            }
            IsSuccess = true;
            AddResult(app, ResultTypeEnum.Success, isApp ? "MSG_Result_AppSuccess" : "MSG_Result_DocSuccess");
        }

        private void AddResult(ApplicationEntry app, ResultTypeEnum resultType, string reasonKey, params object[] formatArgument)
        {
            RsultInfoEntityList.Add(new RsultInfoEntity()
            {
                ProgressEventName = app.AppName,
                ResultType = resultType,
                ReasonText = reasonKey,
                FormatArgument = formatArgument
            });
        }
    }
}
