/*
 * Switches the application's language by reordering WPF merged resource dictionaries and setting
 * the thread cultures, and looks up localized strings by key. At startup GetCultureSetting picks a
 * culture from the saved setting or the system UI language and passes it to UpdateCulture.
 * SetCultureSetting later saves the static Culture value. UpdateCulture moves the matching
 * language and data-template dictionaries to the end of the merged list so their keys win.
 * GetResourceValue reads whatever the merged resources currently resolve.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AppTransUI.Model.Entity;
using System.Linq;

namespace AppTransUI.Utilities
{
    /// <summary>
    /// 资源和多语言切换的管理类
    /// </summary>
    public static class LanguageResManager
    {
        /// <summary>
        /// Shared current culture name such as "en-US". Only GetCultureSetting assigns it here, and
        /// SetCultureSetting saves whatever it holds.
        /// </summary>
        public static string Culture { get; set; }

        /// <summary>
        /// 创建配置文件时调用获取语言区域.
        /// </summary>
        public static void GetCultureSetting()
        {
            Culture = string.Empty;
            // A failure reading the setting is swallowed and leaves Culture empty, which triggers
            // the system-language fallback below.
            try
            {
                Culture = AppTransUI.Properties.Settings.Default.Culture.Trim();
            }
            catch (Exception)
            {

            }
            if (string.IsNullOrEmpty(Culture))
            {
                var culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                // Matching uses Contains on the UI culture name, so "zh-TW" maps to "zh-CN" and
                // "fr-FR" falls through to "en-US".
                if (culture.Contains("zh-"))
                {
                    Culture = "zh-CN";
                }
                else if (culture.Contains("ja-"))
                {
                    Culture = "ja-JP";
                }
                else
                {
                    Culture = "en-US";
                }
            }
            UpdateCulture(Culture);
        }

        /// <summary>
        /// 切换完语言区域后，把当前的语言类型写入配置文件.
        /// </summary>
        public static void SetCultureSetting()
        {
            // UpdateCulture does not assign Culture, so a caller switching language must set
            // Culture first for the new choice to be saved. Write failures are ignored.
            try
            {
                AppTransUI.Properties.Settings.Default.Culture = Culture;
                AppTransUI.Properties.Settings.Default.Save();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 超级关键方法，用于切换语言类型，通过资源字典切换
        /// </summary>

        public static void UpdateCulture(string cultureStr)
        {
            // The merged dictionaries are copied into a list first because the switch methods
            // remove and re-add entries in the live collection, which cannot be changed while it
            // is being enumerated.
            var listDictionaries = new List<ResourceDictionary>();

            foreach (ResourceDictionary dicts in Application.Current.Resources.MergedDictionaries)
            {
                listDictionaries.Add(dicts);
            }

            SwitchLangResource(cultureStr, listDictionaries);
            SwitchDataTempResource(cultureStr, listDictionaries);
            // Set after the dictionaries so that formatting (CurrentCulture, as a specific
            // culture) and resource lookup (CurrentUICulture) follow the chosen language.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultureStr);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureStr);
        }

        /// <summary>
        /// 用来切换应用程序里语言类型,将xaml资源中的static resource 值
        /// </summary>
        private static void SwitchLangResource(string cultureStr, List<ResourceDictionary> dictionaryList)
        {
            // For "ja-JP" this looks for a source containing "Langs/Resource.ja-JP.xaml" and falls
            // back to "Langs/Resource.xaml". Only dictionaries that are already merged can be
            // chosen.
            var requestedCulture = string.Format("Langs/Resource.{0}.xaml", cultureStr);
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Contains(requestedCulture));
            if (resourceDictionary == null)
            {
                requestedCulture = @"Langs/Resource.xaml";
                resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Contains(requestedCulture));
            }
            if (resourceDictionary != null)
            {
                // Removing and re-adding puts the dictionary last, and WPF resolves a key from the
                // last merged dictionary that defines it, so its values override the others and
                // DynamicResource references refresh. If neither file is found nothing changes.
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }

        /// <summary>
        /// 用来在切换语言资源时用的
        /// </summary>

        private static void SwitchDataTempResource(string cultureStr, List<ResourceDictionary> dictionaryList)
        {
            // Same search and move-to-end as SwitchLangResource, applied to the culture's data
            // template dictionary with "Langs/CommonDataTemplates.xaml" as the fallback.
            var requestedCulture = string.Format("Langs/CommonDataTemplates.{0}.xaml", cultureStr);
            var resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Contains(requestedCulture));
            if (resourceDictionary == null)
            {
                requestedCulture = @"Langs/CommonDataTemplates.xaml";
                resourceDictionary = dictionaryList.FirstOrDefault(d => d.Source.OriginalString.Contains(requestedCulture));
            }
            if (resourceDictionary != null)
            {
                Application.Current.Resources.MergedDictionaries.Remove(resourceDictionary);
                Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
            }
        }


        public static string GetResourceValue(string ResourceName)
        {
            string value = "";
            // 如果在xaml里面找到与ResourceName对应的值，就取出资源里面对象的值，否则返回空字符串。
            try
            {
                // FindResource throws when the key is absent, and the catch turns that into an
                // empty string. A found resource that is not a string is returned as its ToString
                // text.
                value = Application.Current.FindResource(ResourceName).ToString();
            }
            catch
            {
                value = "";
            }
            return value;
        }

    }
}
