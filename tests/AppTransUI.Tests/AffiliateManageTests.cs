/*
 * Tests AffiliateManage.AffiliateInit by writing a plist channel file beside the program, clearing
 * the settings copy, running AffiliateInit, then reading the static IsAffiliate flag and the
 * replacement URLs. The accepted case pairs GenerateStr "Windows" and ProductTypeStr "AppTrans"
 * with Data that encrypts BuyUrl followed by HomeUrl. Each refused case changes one of those
 * three. xUnit makes a new instance for each test, so Dispose removes both copies after every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using AppTransUI.Utilities;
using ToolsHelper;
using Xunit;

namespace AppTransUI.Tests
{
    /// <summary>
    /// The affiliate channel file: Channel.data beside the program, copied to the settings folder.
    /// </summary>
    public class AffiliateManageTests : IDisposable
    {
        private const string BuyUrl = "http://buy.example/apptrans";
        private const string HomeUrl = "http://home.example/";

        private readonly string _programCopy = Path.Combine(System.Windows.Forms.Application.StartupPath, "Channel.data");
        private readonly string _settingsCopy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "calriVioConfig", "Channel.data");

        public void Dispose()
        {
            File.Delete(_programCopy);
            File.Delete(_settingsCopy);
        }

        /// <summary>
        /// A channel file whose Data is the "n,,text" fragments joined in order and encrypted.
        /// </summary>
        private void WriteChannel(string generateStr, string productTypeStr, string signedText)
        {
            // The URL values carry an index prefix ("0,," for buy, "1,," for home); the signed
            // text must be the URL parts in index order, e.g. BuyUrl + HomeUrl.
            Dictionary<string, string> entries = new Dictionary<string, string>()
            {
                { "GenerateStr", generateStr },
                { "ProductTypeStr", productTypeStr },
                { "BuyURL", "0,," + BuyUrl },
                { "HomePageURL", "1,," + HomeUrl },
                { "Data", AESManage.AESEncrypt(signedText, true) }
            };
            // SecurityElement.Escape turns XML special characters in the values into entities, so
            // the encrypted Data and the URLs cannot break the plist markup; the keys are fixed
            // literals and go in unescaped.
            string dict = string.Concat(entries.Select(e => "<key>" + e.Key + "</key><string>" + SecurityElement.Escape(e.Value) + "</string>"));
            File.WriteAllText(_programCopy, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>" + dict + "</dict></plist>");
            // With no settings copy, AffiliateInit starts from the program copy alone, so each
            // test exercises the copy step.
            File.Delete(_settingsCopy);
        }

        [Fact]
        public void SignedChannelMakesTheBuildAffiliated()
        {
            // The signed text matches the two URLs joined in index order, so the channel is
            // accepted.
            WriteChannel("Windows", "AppTrans", BuyUrl + HomeUrl);

            AffiliateManage.AffiliateInit();

            Assert.True(AffiliateManage.IsAffiliate);
            // The returned URL is the value without its "0,," or "1,," prefix.
            Assert.Equal(BuyUrl, AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.Buy));
            Assert.Equal(HomeUrl, AffiliateManage.GetAffiliateReplaceURL(ReplaceEnum.HomePageU));
        }

        /// <summary>
        /// Each row differs from the accepted case in exactly one input: the signed text,
        /// GenerateStr, or ProductTypeStr.
        /// </summary>
        [Theory]
        [InlineData("Windows", "AppTrans", "another text")]
        [InlineData("Mac", "AppTrans", BuyUrl + HomeUrl)]
        [InlineData("Windows", "OtherProduct", BuyUrl + HomeUrl)]
        public void ChannelIsRefused(string generateStr, string productTypeStr, string signedText)
        {
            WriteChannel(generateStr, productTypeStr, signedText);

            AffiliateManage.AffiliateInit();

            // IsAffiliate is static and shared by all tests, so this holds only if AffiliateInit
            // sets the flag on every call, not just on acceptance.
            Assert.False(AffiliateManage.IsAffiliate);
        }

        [Fact]
        public void UnreadableSettingsCopyIsCopiedAgain()
        {
            WriteChannel("Windows", "AppTrans", BuyUrl + HomeUrl);
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsCopy));
            // Content that is not a plist, so the settings copy cannot be read.
            File.WriteAllText(_settingsCopy, "damaged");

            AffiliateManage.AffiliateInit();

            Assert.True(AffiliateManage.IsAffiliate);
            // The damaged settings copy has been overwritten with the program copy's exact text.
            Assert.Equal(File.ReadAllText(_programCopy), File.ReadAllText(_settingsCopy));
        }
    }
}
