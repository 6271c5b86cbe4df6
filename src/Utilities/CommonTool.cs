/*
 * Static UI helpers that open a URL or a mail template in the shell, build the main window title,
 * and work out a per-user data folder path. OpenEmailBox takes its template from the affiliate
 * settings or the language resources and fills it with the product name and version. If launching
 * fails, it shows a modal message, owned by an open About or Register window when there is one.
 * OpenWebPage and GetRoamingCatalogue catch every exception and report nothing.
 */
using System;
using System.Diagnostics;
using AppTransUI.Model;
using AppTransUI.View.Dialog;
using AppTransUI.ViewModel;
using ToolsHelper.Tool;
using ToolsHelper.RegisterInfo;
using AppTransUI.Model.Entity;
using AppTransUI.View.Windows;


namespace AppTransUI.Utilities
{
    public static class CommonTool
    {
        /// <summary>
        /// Process.Start hands the string to the shell, so a URL opens in the default handler; any
        /// exception, including one from a null or empty string, is dropped.
        /// </summary>
        public static void OpenWebPage(string WebUrl)
        {
            try
            {
                Process.Start(WebUrl);
            }
            catch (Exception)
            {
            }
        }

        public static void OpenEmailBox(ReplaceEnum replaceEnum) 
        {
            UrlEntity urlINfo = new UrlEntity();
            // productInfo has the form "Name[Version]" and is inserted at placeholder {0} of the
            // mail template.
            string productInfo = SoftwareInfo.getInstence().ProductName + "[" + SoftwareInfo.getInstence().ProgramBaseInfo.AppVersion + "]";
            string strEmail="";

            // Affiliate builds use their own template for replaceEnum and fall back to the
            // Email_Url resource when that template is null or empty.
            if (AffiliateManage.IsAffiliate)
            {
                strEmail=AffiliateManage.GetAffiliateReplaceURL(replaceEnum);
                if (string.IsNullOrEmpty(strEmail)) {
                    strEmail = LanguageResManager.GetResourceValue("Email_Url");
                }
            }
            else
            {
                strEmail = LanguageResManager.GetResourceValue("Email_Url");
            }
            // This Format call is outside the try, so a null template, or one that uses
            // placeholders past {0}, throws to the caller.
            string strMailWeb = string.Format(strEmail,productInfo);
            if (!string.IsNullOrEmpty(strMailWeb))
            {
                try
                {
                    Process.Start(strMailWeb);
                }
                catch (Exception)
                {
                    string strMessgge = LanguageResManager.GetResourceValue("MSG_About_NoEmail");
                    MessageViewModel vm = new MessageViewModel(strMessgge);
                    vm.MinBtnVisibility = System.Windows.Visibility.Hidden;
                    MessageView view = new MessageView();
                    // The message is parented to the first About or Register window among the main
                    // window's owned windows; when there is neither, Owner stays unset.
                    System.Windows.WindowCollection ows = MainViewManage.getInstence().MainWindowObject.OwnedWindows;
                    if (ows != null && ows.Count > 0)
                    {
                        foreach (System.Windows.Window tempwindow in ows)
                        {
                            if (tempwindow is AboutWindow)
                            {
                                view.Owner = tempwindow;
                                break;
                            }
                            else if (tempwindow is RegisterWindow)
                            {
                                view.Owner = tempwindow;
                                break;
                            }
                        }
                    }

                    view.DataContext = vm;
                    // ShowDialog blocks the caller until the message is closed.
                    view.ShowDialog();
                  }
            }
        }

        public static string  SetWindowTitle()
        {
           
            // OriAction builds and registered copies show only the product name, and any other
            // unregistered build gets " - " plus the WindowTitle_unregister text, as in "Name -
            // <text>".
            if (SoftwareInfo.getInstence().ProgramBaseInfo.AppType == ProgramType.OriAction)
            {
                return SoftwareInfo.getInstence().ProductName;
            }
            else 
            {
                if (SoftwareInfo.getInstence().IsRegister)
                {
                    return SoftwareInfo.getInstence().ProductName;
                }
                else
                {
                    return SoftwareInfo.getInstence().ProductName + " - " + LanguageResManager.GetResourceValue("WindowTitle_unregister");
                }
            }
        }

        public static string GetRoamingCatalogue()
        {
            // The result is AppData\calriVio\<app name>, or TEMP\calriVio\<app name> when the key or
            // value is missing. If anything throws, "" is returned. The folder is not created
            // here.
            string destFilesDir = "";
                try
                {
                    // The current user's Shell Folders key holds the AppData value, which is the
                    // path of the roaming profile folder.
                    ToolsHelper.Tool.Register reg = new ToolsHelper.Tool.Register(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders\", RegDomain.CurrentUser);
                    if (reg.IsSubKeyExist())
                    {
                        object objRoamingPath = reg.ReadRegeditKey("AppData");
                        if (objRoamingPath != null)
                        {
                            destFilesDir = System.IO.Path.Combine(objRoamingPath.ToString(), "calriVio");
                            // FriendlyName is cut at its first dot, so a domain named "App.exe"
                            // gives the folder "App".
                            destFilesDir = System.IO.Path.Combine(destFilesDir, AppDomain.CurrentDomain.FriendlyName.Split('.')[0]);
                        }
                        else
                        {
                            destFilesDir = System.IO.Path.Combine(System.Environment.GetEnvironmentVariables()["TEMP"].ToString(), "calriVio");
                            destFilesDir = System.IO.Path.Combine(destFilesDir, AppDomain.CurrentDomain.FriendlyName.Split('.')[0]);
                        }
                    }
                    else
                    {
                        destFilesDir = System.IO.Path.Combine(System.Environment.GetEnvironmentVariables()["TEMP"].ToString(), "calriVio");
                        destFilesDir = System.IO.Path.Combine(destFilesDir, AppDomain.CurrentDomain.FriendlyName.Split('.')[0]);
                    }
                }
                catch (Exception)
                {
                }
            
           return  destFilesDir;
        }
    }
}
