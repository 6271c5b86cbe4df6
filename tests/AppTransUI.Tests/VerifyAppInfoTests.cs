/*
 * Builds a device folder under TestDevices in the test's base directory, named by a random serial.
 * It holds a device plist, two app folders with metadata plists, and a SpringBoard plist that
 * lists only one app key. The test connects all devices through the CIPodConnect singleton and
 * waits for the created event for this serial. It then takes the IPod from CIPodManager and
 * filters its parsed app list with VerifyAppInfo.StartVerifyApp. Only the SpringBoard app should
 * remain, named by its SpringBoard value. Dispose deletes the folder recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using AppTransUI.Utilities;
using CalrivioPodLib;
using CalrivioPodLib.Applications;
using CalrivioPodLib.CPod;
using Xunit;

namespace AppTransUI.Tests
{
    /// <summary>
    /// Reading a device's app list as AppInfoViewModel does, from a device folder of the stand-in.
    /// </summary>
    public class VerifyAppInfoTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's folder and device key apart from other tests
        /// and earlier runs.
        /// </summary>
        private readonly string _serialNumber = "TEST" + Guid.NewGuid().ToString("N");
        private readonly string _folder;

        public VerifyAppInfoTests()
        {
            // The tests' DeviceRoot setting (App.config) is this folder.
            _folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestDevices", _serialNumber);
            Directory.CreateDirectory(Path.Combine(_folder, "iTunes_Control"));
            WritePlist(Path.Combine(_folder, "device.plist"), "DeviceName", "Test phone", "ProductVersion", "9.0", "DeviceClass", "iPhone");
            WriteApp("com.example.alpha", "Alpha");
            WriteApp("com.example.beta", "Beta");
            // Only alpha is listed here, and under a name that differs from its itemName "Alpha",
            // so the test can tell which source the kept name comes from.
            WritePlist(Path.Combine(_folder, "SpringBoard.plist"), "com.example.alpha", "Alpha Home");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private void WriteApp(string appKey, string name)
        {
            string appFolder = Path.Combine(_folder, "Applications", appKey);
            Directory.CreateDirectory(appFolder);
            WritePlist(Path.Combine(appFolder, "iTunesMetadata.plist"), "itemName", name, "bundleShortVersionString", "1.0");
        }

        /// <summary>
        /// Arguments alternate key, value; an odd count throws IndexOutOfRangeException on the last
        /// key. Nothing is escaped, so keys and values must already be valid XML text.
        /// </summary>
        private static void WritePlist(string path, params string[] keysAndValues)
        {
            string dict = "";
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                dict += "<key>" + keysAndValues[i] + "</key><string>" + keysAndValues[i + 1] + "</string>";
            }
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>" + dict + "</dict></plist>");
        }

        [Fact]
        public void AppsOnTheSpringBoardAreKeptUnderTheirShownNames()
        {
            CIPodConnect connect = CIPodConnect.GetInstance();
            ManualResetEventSlim connected = new ManualResetEventSlim();
            // The event may also fire for other connected devices, so only this test's serial
            // releases the wait.
            CIPodConnect.IPodCreatedFinishedEventHander onFinished = serialNumber =>
            {
                if (serialNumber == _serialNumber)
                {
                    connected.Set();
                }
            };
            // The handler is subscribed before ConnectedAllIPod, so an event raised during that
            // call is not missed.
            connect.OnIPodCreatedFinished += onFinished;
            connect.ConnectedAllIPod();
            // Waits at most 10 seconds; a false result fails the test instead of letting it hang.
            Assert.True(connected.Wait(10000));
            // The handler is removed so that it does not stay attached to the shared singleton
            // after the test.
            connect.OnIPodCreatedFinished -= onFinished;

            IPod ipod = CIPodManager.getInstence().GetCIPodByKey(_serialNumber);
            List<ApplicationEntry> apps = new VerifyAppInfo(ipod).StartVerifyApp(ipod.ApplicationManager.ParseAppList());

            // Assert.Single fails unless exactly one entry remains, so beta, which is not in
            // SpringBoard.plist, must have been dropped.
            ApplicationEntry app = Assert.Single(apps);
            Assert.Equal("com.example.alpha", app.AppKey);
            Assert.Equal("Alpha Home", app.AppName);
        }
    }
}
