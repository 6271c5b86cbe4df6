/*
 * Drives the update dialog. A background thread fetches update information from the configured
 * URL, and the UI thread then shows the result either as a message or as a modal UpdateView bound
 * to this object. UpdateNowCommand downloads the installer on another thread and, on success,
 * starts it and shuts the application down. SkipVersionCommand records the version in user
 * settings and closes the dialog. updateFrm holds the open dialog so that messages can be owned by
 * it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AppTransUI.Model.Entity;
using AppTransUI.Properties;
using AppTransUI.Utilities;
using AppTransUI.View.Dialog;
using AppTransUI.View.Windows;

namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 检查更新，显示新版本并下载
    /// </summary>
    public class UpdateViewModel : ViewModelBase
    {
        /// <summary>
        /// 打开中的更新窗口
        /// </summary>
        public UpdateView updateFrm;
        private UpdateDetailViewModel _updateDetail;

        public UpdateDetailViewModel UpdateDetail
        {
            get { return _updateDetail; }
            set
            {
                _updateDetail = value;
                this.OnPropertyChanged("UpdateDetail");
            }
        }

        /// <summary>
        /// 强制更新：关闭更新窗口即退出程序
        /// </summary>
        public bool IsMustUpdate { get; set; }

        public ICommand UpdateNowCommand
        {
            // A new RelayCommand is created on each get, and the command parameter is ignored.
            get { return new RelayCommand(param => UpdateNow()); }
        }

        public ICommand SkipVersionCommand
        {
            get { return new RelayCommand(param => SkipVersion()); }
        }

        /// <summary>
        /// 启动时的自动检查：没有新版本或该版本已被跳过时不提示
        /// </summary>
        public void AutoGetSoftwareUpdateInfo()
        {
            GetSoftwareUpdateInfo(false);
        }

        public void ManualGetSoftwareUpdateInfo()
        {
            GetSoftwareUpdateInfo(true);
        }

        private void GetSoftwareUpdateInfo(bool isManual)
        {
            Thread checkThread = new Thread(() =>
            {
                UpdateInfo updateInfo = null;
                UpdateStatueEnum response;
                // updateInfo stays null when there is nothing new or the check failed;
                // ShowUpdateInfo tells these apart by the response.
                AutoUpdate.getInstence().GetUpdateInfo(ref updateInfo, out response, Settings.Default.UpdateUrl);
                Application.Current.Dispatcher.BeginInvoke(new Action(() => ShowUpdateInfo(updateInfo, response, isManual)));
            });
            checkThread.IsBackground = true;
            checkThread.Start();
        }

        private void ShowUpdateInfo(UpdateInfo updateInfo, UpdateStatueEnum response, bool isManual)
        {
            if (updateInfo == null)
            {
                if (isManual)
                {
                    // Only a manual check reports a null result. A null result with Success reads
                    // as already up to date, and with NoNetwork as a failed check.
                    ShowMessage(LanguageResManager.GetResourceValue(response == UpdateStatueEnum.Success ? "MSG_Update_IsLatest" : "MSG_Update_CheckFailed"));
                }
                return;
            }
            string version = updateInfo.AppVersion.ToString();
            // An automatic check skips the dialog only when skipping is on, the skipped version
            // matches and the update is not mandatory; a manual check always shows it.
            if (!isManual && !updateInfo.MustUpdate && Settings.Default.UpdateSkip && Settings.Default.SkipVersion == version)
            {
                return;
            }
            UpdateDetail = new UpdateDetailViewModel(updateInfo);
            IsMustUpdate = updateInfo.MustUpdate;
            updateFrm = new UpdateView();
            updateFrm.DataContext = this;
            updateFrm.Owner = MainViewManage.getInstence().MainWindowObject;
            // The field is cleared on close, so later messages fall back to the main window as
            // owner.
            updateFrm.Closed += (sender, e) => updateFrm = null;
            updateFrm.ShowDialog();
        }

        /// <summary>
        /// 下载到更新缓存目录，启动安装程序后退出
        /// </summary>
        private void UpdateNow()
        {
            string uri = UpdateDetail.UpdateUri;
            // The installer keeps the file name from the URL path, so a URI ending in
            // /setup/app.exe is saved as app.exe in the update cache folder.
            string filePath = Path.Combine(AutoUpdate.getInstence().GetUpdateCachePath(), Path.GetFileName(new Uri(uri).LocalPath));
            Thread downThread = new Thread(() =>
            {
                UpdateStatueEnum response;
                AutoUpdate.getInstence().DownFile(filePath, uri, out response);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response == UpdateStatueEnum.Success)
                    {
                        // The downloaded installer is launched through the shell before the
                        // application shuts down.
                        Process.Start(filePath);
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        ShowMessage(LanguageResManager.GetResourceValue("MSG_Update_DownloadFailed"));
                    }
                }));
            });
            downThread.IsBackground = true;
            downThread.Start();
        }

        private void SkipVersion()
        {
            Settings.Default.UpdateSkip = true;
            Settings.Default.SkipVersion = UpdateDetail.Version;
            Settings.Default.Save();
            updateFrm.Close();
        }

        private void ShowMessage(string message)
        {
            MessageView view = new MessageView();
            view.DataContext = new MessageViewModel(message, ButtonType.Ok);
            // While the update dialog is open it owns the message; otherwise the main window does.
            view.Owner = updateFrm ?? (Window)MainViewManage.getInstence().MainWindowObject;
            view.ShowDialog();
        }
    }
}
