namespace AppTransUI.Utilities
{
    using ToolsHelper;

    /// <summary>
    /// Plain holder for the values AffiliateInit copies out of Channel.data; it does no checking of
    /// its own. Text and URL properties may still carry the "index,,text" form used by the
    /// signature. The interface should read them through AffiliateManage.GetAffiliateReplaceURL,
    /// which removes the prefix.
    /// </summary>
    public class AffiliationModel
    {
        #region Fields

        /// <summary>
        /// Every field starts as "", so a key absent from the channel file reads as empty rather
        /// than null.
        /// </summary>
        private string _productName = "";

        private string _generateText = "";

        private string _productVersion = "";

        private string _createTimeText = "";

        /// <summary>
        /// Each Text property is the title paired with the URL property of the same group (Guide,
        /// Contact, HomePage, Support). GetAffiliateReplaceURL maps one ReplaceEnum member to each
        /// of them.
        /// </summary>
        private string _buyURL = "";

        private string _guideText = "";

        private string _guideURL = "";

        private string _contactText = "";

        private string _contactURL = "";

        private string _productURL = "";

        private string _homePageText = "";

        private string _homePageURL = "";

        private string _productPageURL = "";

        private string _supportText = "";

        private string _supportURL = "";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AffiliationModel" /> class.
        /// </summary>
        public AffiliationModel()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return _productName;
            }

            set
            {
                _productName = value;
            }
        }

        /// <summary>
        /// Gets or sets the generate text.
        /// </summary>
        public string GenerateText
        {
            get
            {
                return _generateText;
            }

            set
            {
                _generateText = value;
            }
        }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                return _productVersion;
            }

            set
            {
                _productVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the create time text.
        /// </summary>
        public string CreateTimeText
        {
            // CreateTimeText and ProductVersion keep the file's text as it is. Nothing here parses
            // them as a date or version.
            get
            {
                return _createTimeText;
            }

            set
            {
                _createTimeText = value;
            }
        }

        /// <summary>
        /// Gets or sets the buy ur.
        /// </summary>
        public string BuyURL
        {
            get
            {
                return _buyURL;
            }

            set
            {
                _buyURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the guide text.
        /// </summary>
        public string GuideText
        {
            get
            {
                return _guideText;
            }

            set
            {
                _guideText = value;
            }
        }

        /// <summary>
        /// Gets or sets the guide ur.
        /// </summary>
        public string GuideURL
        {
            get
            {
                return _guideURL;
            }

            set
            {
                _guideURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the contact text.
        /// </summary>
        public string ContactText
        {
            get
            {
                return _contactText;
            }

            set
            {
                _contactText = value;
            }
        }

        /// <summary>
        /// Gets or sets the contact ur.
        /// </summary>
        public string ContactURL
        {
            get
            {
                return _contactURL;
            }

            set
            {
                _contactURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the product ur.
        /// </summary>
        public string ProductURL
        {
            get
            {
                return _productURL;
            }

            set
            {
                _productURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the home page text.
        /// </summary>
        public string HomePageText
        {
            get
            {
                return _homePageText;
            }

            set
            {
                _homePageText = value;
            }
        }

        /// <summary>
        /// Gets or sets the home page ur.
        /// </summary>
        public string HomePageURL
        {
            get
            {
                return _homePageURL;
            }

            set
            {
                _homePageURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the product page ur.
        /// </summary>
        public string ProductPageURL
        {
            get
            {
                return _productPageURL;
            }

            set
            {
                _productPageURL = value;
            }
        }

        /// <summary>
        /// Gets or sets the support text.
        /// </summary>
        public string SupportText
        {
            get
            {
                return _supportText;
            }

            set
            {
                _supportText = value;
            }
        }

        /// <summary>
        /// Gets or sets the support ur.
        /// </summary>
        public string SupportURL
        {
            get
            {
                return _supportURL;
            }

            set
            {
                _supportURL = value;
            }
        }

        #endregion Properties
    }
}
