/*
 * Holds a set of web address strings in plain read/write properties, each starting as an empty
 * string and stored exactly as assigned, with no parsing or checks.
 */
using System;

namespace WelriRia
{
    /// <summary>
    /// Nothing in the class builds or joins these strings; callers fill the properties and read
    /// them back, so any base address or format rule lives with whoever sets them.
    /// </summary>
    public class MSURLs
    {
        /// <summary>
        /// Starting at String.Empty means an unset address reads as an empty string, not null, but
        /// assigning null through a setter still stores null.
        /// </summary>
        private string websiteUrl = String.Empty;
        /// <summary>
        /// Main properties
        /// </summary>
        public string WebsiteUrl
        {
            get { return websiteUrl; }
            set { websiteUrl = value; }
        }
        /// <summary>
        /// The detail addresses are kept as given; no identifier is inserted into them here.
        /// </summary>
        private string detailArtistUrl = string.Empty;
        public string DetailArtistUrl
        {
            get { return detailArtistUrl; }
            set { detailArtistUrl = value; }
        }
        private string detailAlbumUrl = string.Empty;
        public string DetailAlbumUrl
        {
            get { return detailAlbumUrl; }
            set { detailAlbumUrl = value; }
        }
        private string detailTrackUrl = string.Empty;
        public string DetailTrackUrl
        {
            get { return detailTrackUrl; }
            set { detailTrackUrl = value; }
        }
        private string detailTagUrl = string.Empty;
        public string DetailTagUrl
        {
            get { return detailTagUrl; }
            set { detailTagUrl = value; }
        }

        /// <summary>
        /// Account addresses follow the same pattern of a private backing field behind a
        /// pass-through property.
        /// </summary>
        private string registerUrl = string.Empty;
        public string RegisterUrl
        {
            get { return registerUrl; }
            set { registerUrl = value; }
        }
        private string recoverPasswordUrl = string.Empty;
        public string RecoverPasswordUrl
        {
            get { return recoverPasswordUrl; }
            set { recoverPasswordUrl = value; }
        }
        private string privacyPolicyUrl = string.Empty;
        public string PrivacyPolicyUrl
        {
            get { return privacyPolicyUrl; }
            set { privacyPolicyUrl = value; }
        }

        // User Links
        private string userHomepageUrl = string.Empty;
        public string UserHomepageUrl
        {
            get { return userHomepageUrl; }
            set { userHomepageUrl = value; }
        }
        private string userProfileUrl = string.Empty;
        public string UserProfileUrl
        {
            get { return userProfileUrl; }
            set { userProfileUrl = value; }
        }
        private string userRecommendationsUrl = string.Empty;
        public string UserRecommendationsUrl
        {
            get { return userRecommendationsUrl; }
            set { userRecommendationsUrl = value; }
        }
        private string userPlaylistsUrl = string.Empty;
        public string UserPlaylistsUrl
        {
            get { return userPlaylistsUrl; }
            set { userPlaylistsUrl = value; }
        }

        // Misc
        private string downloadClientUrl = string.Empty;
        /// <summary>
        /// These values are independent, so setting one never changes another.
        /// </summary>
        public string DownloadClientUrl
        {
            get { return downloadClientUrl; }
            set { downloadClientUrl = value; }
        }
        private string whatsNewUrl = string.Empty;
        public string WhatsNewUrl
        {
            get { return whatsNewUrl; }
            set { whatsNewUrl = value; }
        }
        /// <summary>
        /// Adding another address means a new field that starts at string.Empty and a matching
        /// property, to keep the non-null default.
        /// </summary>
        private string faqUrl = string.Empty;
        public string FaqUrl
        {
            get { return faqUrl; }
            set { faqUrl = value; }
        }
    }
}
