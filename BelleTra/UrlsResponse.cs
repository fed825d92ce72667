/*
 * Reads a set of service URLs from an XML response whose root is Urls into read-only string
 * properties. SetResponseData has the base class parse the string and checks the root name. It
 * then looks up one element per property by name anywhere beneath the root and stores its trimmed
 * text. The properties have no setters, so these values change only through SetResponseData, and
 * each stays an empty string until a matching element is read.
 */
using System;

using System.Xml;


namespace BelleTra
{
	/// <summary>
	/// This file contains classes for Responses from the OpenStrands Service.  
	/// </summary>
    public class UrlsResponse : OpenStrandsResponse
    {
        #region Response Headers

        /// <summary>
        /// Each getter returns the backing field directly; the value is an empty string, never
        /// null, when the response lacked the element or SetResponseData has not succeeded.
        /// </summary>
        public string WebsiteUrl
        {
            get
            {
                return websiteUrl;
            }
        }

        /// <summary>
        /// The three detail URLs are filled from the DetailArtistUrl, DetailAlbumUrl and
        /// DetailTrackUrl elements as received; nothing here inserts an artist, album or track into
        /// them.
        /// </summary>
        public string DetailArtistUrl
        {
            get
            {
                return detailArtistUrl;
            }
        }

        public string DetailAlbumUrl
        {
            get
            {
                return detailAlbumUrl;
            }
        }

        public string DetailTrackUrl
        {
            get
            {
                return detailTrackUrl;
            }
        }

        public string TagUrl
        {
            get
            {
                return tagUrl;
            }
        }

        /// <summary>
        /// ClipUrl, CoverUrl and SmallCoverUrl are read from the same-named elements and are
        /// independent of one another; a missing SmallCoverUrl is not taken from CoverUrl.
        /// </summary>
        public string ClipUrl
        {
            get
            {
                return clipUrl;
            }
        }

        public string CoverUrl
        {
            get
            {
                return coverUrl;
            }
        }

        public string SmallCoverUrl
        {
            get
            {
                return smallCoverUrl;
            }
        }

        /// <summary>
        /// RegisterUrl, RecoverPasswordUrl and PrivacyPolicyUrl follow the same rule: exactly one
        /// element of that name yields the value.
        /// </summary>
        public string RegisterUrl
        {
            get
            {
                return registerUrl;
            }
        }

        public string RecoverPasswordUrl
        {
            get
            {
                return recoverPasswordUrl;
            }
        }

        public string PrivacyPolicyUrl
        {
            get
            {
                return privacyPolicyUrl;
            }
        }

        /// <summary>
        /// The user URLs, from UserUrl to UserPlaylistsUrl, are stored as received and only
        /// trimmed, with no user id added.
        /// </summary>
        public string UserUrl
        {
            get
            {
                return userUrl;
            }
        }

        public string UserProfileUrl
        {
            get
            {
                return userProfileUrl;
            }
        }

        public string UserRecommendationsUrl
        {
            get
            {
                return userRecommendationsUrl;
            }
        }

        public string UserHomepageUrl
        {
            get
            {
                return userHomepageUrl;
            }
        }

        public string UserPlaylistsUrl
        {
            get
            {
                return userPlaylistsUrl;
            }
        }

        /// <summary>
        /// DownloadClientUrl, WhatsNewUrl and FaqUrl end the list; like the rest, they are plain
        /// strings and are not parsed into Uri objects, so any text is kept as is.
        /// </summary>
        public string DownloadClientUrl
        {
            get
            {
                return downloadClientUrl;
            }
        }

        public string WhatsNewUrl
        {
            get
            {
                return whatsNewUrl;
            }
        }

        public string FaqUrl
        {
            get
            {
                return faqUrl;
            }
        }

        #endregion


        #region Member Variables
        /// <summary>
        /// Starting values of string.Empty let callers test for an unread URL with an empty check
        /// instead of a null check.
        /// </summary>
        private string websiteUrl = string.Empty;
        private string detailArtistUrl = string.Empty;
        private string detailAlbumUrl = string.Empty;
        private string detailTrackUrl = string.Empty;
        private string tagUrl = string.Empty;
        private string clipUrl = string.Empty;
        private string coverUrl = string.Empty;
        private string smallCoverUrl = string.Empty;
        private string registerUrl = string.Empty;
        private string recoverPasswordUrl = string.Empty;
        private string privacyPolicyUrl = string.Empty;

        /// <summary>
        /// The user-related group shares the same default; a failed or partial parse leaves any of
        /// these that were never matched either empty or holding a value from an earlier call.
        /// </summary>
        private string userUrl = string.Empty;
        private string userProfileUrl = string.Empty;
        private string userRecommendationsUrl = string.Empty;
        private string userHomepageUrl = string.Empty;
        private string userPlaylistsUrl = string.Empty;
        private string downloadClientUrl = string.Empty;
        private string whatsNewUrl = string.Empty;
        private string faqUrl = string.Empty;

        #endregion

        /// <summary>
        /// Nothing extra to set up: the fields already carry their empty defaults.
        /// </summary>
        public UrlsResponse() : base() { }


        public override bool SetResponseData(string response)
        {

            // If the base class cannot parse the string, no field is touched and false is
            // returned.
            if (!base.SetResponseData(response))
            {
                return false;
            }

            // A parsed document with any other root also returns false before any field is read.
            if (!root.Name.Equals("Urls"))
            {
                return false;
            }


            // root.GetElementsByTagName searches the whole subtree, not only direct children, so a
            // WebsiteUrl nested at any depth counts; two of them anywhere make the count 2 and
            // leave the field as it was.
            XmlNodeList nodeList = root.GetElementsByTagName("WebsiteUrl");
            if (nodeList.Count == 1)
            {
                websiteUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("DetailArtistUrl");
            if (nodeList.Count == 1)
            {
                detailArtistUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("DetailAlbumUrl");
            if (nodeList.Count == 1)
            {
                detailAlbumUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("DetailTrackUrl");
            if (nodeList.Count == 1)
            {
                detailTrackUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("TagUrl");
            if (nodeList.Count == 1)
            {
                tagUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("ClipUrl");
            if (nodeList.Count == 1)
            {
                clipUrl = nodeList[0].InnerText.Trim();
            }

            // Element names are matched case-sensitively, so a coverUrl element in the response
            // would not fill CoverUrl.
            nodeList = root.GetElementsByTagName("CoverUrl");
            if (nodeList.Count == 1)
            {
                coverUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("SmallCoverUrl");
            if (nodeList.Count == 1)
            {
                smallCoverUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("RegisterUrl");
            if (nodeList.Count == 1)
            {
                registerUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("RecoverPasswordUrl");
            if (nodeList.Count == 1)
            {
                recoverPasswordUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("PrivacyPolicyUrl");
            if (nodeList.Count == 1)
            {
                privacyPolicyUrl = nodeList[0].InnerText.Trim();
            }

            // The lookups do not depend on one another's results, so their order does not matter
            // and one missing element never stops the rest.
            nodeList = root.GetElementsByTagName("UserUrl");
            if (nodeList.Count == 1)
            {
                userUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("UserProfileUrl");
            if (nodeList.Count == 1)
            {
                userProfileUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("UserRecommendationsUrl");
            if (nodeList.Count == 1)
            {
                userRecommendationsUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("UserHomepageUrl");
            if (nodeList.Count == 1)
            {
                userHomepageUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("UserPlaylistsUrl");
            if (nodeList.Count == 1)
            {
                userPlaylistsUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("DownloadClientUrl");
            if (nodeList.Count == 1)
            {
                downloadClientUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("WhatsNewUrl");
            if (nodeList.Count == 1)
            {
                whatsNewUrl = nodeList[0].InnerText.Trim();
            }

            nodeList = root.GetElementsByTagName("FaqUrl");
            if (nodeList.Count == 1)
            {
                faqUrl = nodeList[0].InnerText.Trim();
            }

            // True is returned once the root matched, however many of the URLs were actually
            // found.
            return true;
        }

    }
}
