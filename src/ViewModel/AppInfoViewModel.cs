/*
 * Loads the app list of one device, named by its serial number, into the left or right list of the
 * shared AppTransViewModel. ReadAppInfo first installs a fresh, empty collection for that side.
 * RefreshAppInfo reloads into whatever collection the side already holds. Each load runs on a
 * background thread that looks the device up again by serial number, filters its apps through
 * VerifyAppInfo and then fills the collection on the UI thread. If DeviceConnected is cleared
 * before the results arrive, the list is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using CalrivioPodLib;
using CalrivioPodLib.Applications;
using CalrivioPodLib.CPod;
using AppTransUI.Utilities;
using ToolsHelper.SysLog;

namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 一台已连接设备的App信息
    /// </summary>
    public class AppInfoViewModel : ViewModelBase
    {
        private readonly AppTransViewModel _appTransVM;
        private readonly string _serialNumber;

        public AppInfoViewModel(AppTransViewModel appTransVM, string serialNumber)
        {
            _appTransVM = appTransVM;
            _serialNumber = serialNumber;
            DeviceConnected = true;
        }

        /// <summary>
        /// 设备所在的一侧
        /// </summary>
        public DeviceConnectType DeviceConnectObj { get; set; }

        public bool DeviceConnected { get; set; }

        /// <summary>
        /// 设备占用一侧时，该侧得到一个空列表，再读取App
        /// </summary>
        public void ReadAppInfo(DeviceConnectType devicetype)
        {
            ObservableCollection<AppTransDetailViewModel> appDetail = new ObservableCollection<AppTransDetailViewModel>();
            // Any value other than leftconnect, including noconnect, selects the right list.
            if (devicetype == DeviceConnectType.leftconnect)
            {
                _appTransVM.LeftAppDetail = appDetail;
            }
            else
            {
                _appTransVM.RightAppDetail = appDetail;
            }
            LoadAppInfo(devicetype, appDetail);
        }

        public void RefreshAppInfo(DeviceConnectType devicetype)
        {
            LoadAppInfo(devicetype, devicetype == DeviceConnectType.leftconnect ? _appTransVM.LeftAppDetail : _appTransVM.RightAppDetail);
        }

        /// <summary>
        /// 在工作线程读取设备上的App，经 VerifyAppInfo 筛选后在界面线程填入列表
        /// </summary>
        private void LoadAppInfo(DeviceConnectType devicetype, ObservableCollection<AppTransDetailViewModel> appDetail)
        {
            Thread readThread = new Thread(() =>
            {
                try
                {
                    IPod ipod = CIPodManager.getInstence().GetCIPodByKey(_serialNumber);
                    // A device the manager no longer knows leaves the list as it was, but the
                    // loading state and transfer button are still updated below.
                    if (ipod != null)
                    {
                        List<ApplicationEntry> apps = new VerifyAppInfo(ipod).StartVerifyApp(ipod.ApplicationManager.ParseAppList());
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // 读取期间设备已断开，则不再显示
                            if (DeviceConnected)
                            {
                                // Old entries stay visible until the new list is ready, and are
                                // then replaced in one UI-thread step.
                                appDetail.Clear();
                                foreach (ApplicationEntry app in apps)
                                {
                                    appDetail.Add(new AppTransDetailViewModel(app));
                                }
                            }
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LogMessager.Write(string.Format("StackTrace:{0}---Message:{1}", ex.StackTrace, ex.Message), LogMessager.LogMessageType.ERROR);
                }
                // These run on the worker thread after both a successful load and a logged
                // failure, so the loading state and the transfer button are reset either way.
                _appTransVM.VisibilityLoad(devicetype);
                _appTransVM.TransBTVisbility = true;
            });
            readThread.IsBackground = true;
            readThread.Start();
        }
    }
}
