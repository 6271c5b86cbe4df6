// Stand-in for the device layer (CalrivioPodLib): connecting devices. A device folder present at
// start, or added later under the root folder, connects; one removed disconnects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IPhoneConnector;

namespace CalrivioPodLib.CPod
{
    public class CIPodConnect
    {
        public delegate void DeviceConnectedHandler(object sender, EventArgs e);
        public delegate void DeviceDisconnectedHandlder(object sender, EventArgs e);
        public delegate void IPodCreatedFinishedEventHander(string serialNumber);

        /// <summary>
        /// Raised with the serial number as sender.
        /// </summary>
        public event DeviceConnectedHandler OnIPodConnected;
        public event DeviceDisconnectedHandlder OnIPodDisconnected;
        public event IPodCreatedFinishedEventHander OnIPodCreatedFinished;

        private static CIPodConnect _instance = null;
        // One device connects or disconnects at a time.
        private readonly object _lock = new object();

        public static CIPodConnect GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CIPodConnect();
            }
            return _instance;
        }

        /// <summary>
        /// Connects, on a thread of its own, every device folder already there.
        /// </summary>
        public void ConnectedAllIPod()
        {
            Thread thread = new Thread(() =>
            {
                foreach (string folder in Directory.GetDirectories(Device.RootFolder))
                {
                    Connect(folder, 1);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Watches the root folder for device folders; the window handle is not needed for that.
        /// </summary>
        public void ListenForDeviceChanges(IntPtr windowHandle)
        {
            Device.StopListeningForDeviceChanges();
            FileSystemWatcher watcher = new FileSystemWatcher(Device.RootFolder);
            watcher.NotifyFilter = NotifyFilters.DirectoryName;
            // A folder being copied in gets its device.plist a little after the folder itself.
            watcher.Created += (s, e) => Connect(e.FullPath, 20);
            watcher.Deleted += (s, e) => Disconnect(e.Name);
            watcher.Renamed += (s, e) =>
            {
                Disconnect(e.OldName);
                Connect(e.FullPath, 1);
            };
            Device.Watcher = watcher;
        }

        public void StartListen()
        {
            if (Device.Watcher != null)
            {
                Device.Watcher.EnableRaisingEvents = true;
            }
        }

        private void Connect(string folder, int attempts)
        {
            string serialNumber = Path.GetFileName(folder);
            lock (_lock)
            {
                if (CIPodManager.getInstence().GetCIPodByKey(serialNumber) != null)
                {
                    return;
                }
                IPod ipod = null;
                for (int i = 1; ipod == null; i++)
                {
                    try
                    {
                        ipod = new IPod(folder);
                    }
                    catch (Exception)
                    {
                        if (i >= attempts || !Directory.Exists(folder))
                        {
                            IPhoneConnectionListener.RaiseFailToConnect("MSG_Device_ConnectFailed");
                            return;
                        }
                        Thread.Sleep(250);
                    }
                }
                if (OnIPodConnected != null)
                {
                    OnIPodConnected(serialNumber, EventArgs.Empty);
                }
                CIPodManager.getInstence().Add(ipod);
                if (OnIPodCreatedFinished != null)
                {
                    OnIPodCreatedFinished(serialNumber);
                }
            }
        }

        private void Disconnect(string serialNumber)
        {
            lock (_lock)
            {
                if (CIPodManager.getInstence().Remove(serialNumber) && OnIPodDisconnected != null)
                {
                    OnIPodDisconnected(serialNumber, EventArgs.Empty);
                }
            }
        }
    }

    public class CIPodManager
    {
        private static CIPodManager _instence = null;
        private readonly List<IPod> _ipods = new List<IPod>();

        public static CIPodManager getInstence()
        {
            if (_instence == null)
            {
                _instence = new CIPodManager();
            }
            return _instence;
        }

        /// <summary>
        /// The connected device of that serial number, or null.
        /// </summary>
        public IPod GetCIPodByKey(string serialNumber)
        {
            lock (_ipods)
            {
                return _ipods.Find(p => p.DeviceInfo.SerialNumber == serialNumber);
            }
        }

        public List<IPod> GetAllCIPod()
        {
            lock (_ipods)
            {
                return new List<IPod>(_ipods);
            }
        }

        public void DestoryAllCIPod()
        {
            lock (_ipods)
            {
                _ipods.Clear();
            }
        }

        internal void Add(IPod ipod)
        {
            lock (_ipods)
            {
                _ipods.Add(ipod);
            }
        }

        internal bool Remove(string serialNumber)
        {
            lock (_ipods)
            {
                return _ipods.RemoveAll(p => p.DeviceInfo.SerialNumber == serialNumber) > 0;
            }
        }
    }
}
