/*
 * Holds the client's shared runtime state in one object: the resource manager and culture, server
 * and login status, user details, player state, recommendation and contact lists, library counts
 * and community window layout. The constructor builds the resource manager and picks the culture
 * from settings.Language. InitDataManager must then be called to copy the product string, player
 * type and preferred player from settings and to log the product string. Until it runs,
 * ProductString is null and Player stays ALL. Nearly every other member is a plain get/set
 * property with no checks, so each value is whatever its last caller stored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Globalization;

using WelriRia;

namespace SelteMex
{
	public class DataManager
	{
		#region SelteMexClient members

		/// <summary>
		/// Set once in the constructor and exposed read-only through CurrentCulture; nothing in
		/// this class changes it afterwards.
		/// </summary>
		private CultureInfo culture = null;
		/// <summary>
		/// Created in the constructor over the executing assembly's embedded resources and exposed
		/// read-only through ResManager.
		/// </summary>
		private SelteMexResourceManager resManager = null;

		// online status
		private bool reachedServer = false;
		private bool online = false;
		/// <summary>
		/// Stays null until a caller assigns NewestVersion.
		/// </summary>
		private String newestVersion;

		// temporary validation info
		private String tempUserName;
		/// <summary>
		/// The temporary name and password are stored apart from userName and password; nothing in
		/// this class copies one pair into the other.
		/// </summary>
		private String tempPassword;

		// user info
		private bool userValidated;
		private long userId;
		private String userAlias;
		private String userName;
		private String password;

		// player info
		private bool playerAvailable = false;
		private MSPlayedTrack currentTrack = null;
		/// <summary>
		/// Starts as STOPPED until a caller stores another state through PlayerState.
		/// </summary>
		private PlayingState playerState = PlayingState.STOPPED;
		private bool isPlayingClip = false;
		private bool wasPlaying = false;
		private bool wMPAvailable = false;

		/// <summary>
		/// Untyped ArrayList that stays null until assigned, so readers must check for null and
		/// cast each element themselves.
		/// </summary>
		private ArrayList recTracks = null;

		// playing clips
		private String currentClipUri = null;

		// lists: playlist, friends, (influences, listening) recommendations
		private ArrayList contactList = null;
		/// <summary>
		/// Like contactList, this stays null until a caller assigns it, and its elements are
		/// untyped.
		/// </summary>
		private ArrayList influenceList = null;
		private ArrayList listeningList = null;

        /// <summary>
        /// Written only by InitDataManager, because ProductString has no setter.
        /// </summary>
        private string productString;

		///////////////////////////////////////////////////////////////////////


		public CultureInfo CurrentCulture
		{
			get { return this.culture; }
		}

		public SelteMexResourceManager ResManager
		{
			get { return this.resManager; }
		}

		// User status
		public bool ReachedServer
		{
			get { return this.reachedServer ; }
			set { this.reachedServer = value; }
		}
		public bool Online
		{
			get { return this.online ; }
			set { this.online = value; }
		}
		public String NewestVersion
		{
			get { return this.newestVersion; }
			set { this.newestVersion = value; }
		}

		public String TempUserName
		{
			get { return this.tempUserName; }
			set { this.tempUserName = value; }
		}

		public String TempPassword
		{
			get { return this.tempPassword; }
			set { this.tempPassword = value; }
		}

		// User Info
		public bool CurrentUserValidated
		{
			get { return this.userValidated; }
			set { this.userValidated = value; }
		}
		public long UserId
		{
			get { return this.userId; }
			set { this.userId = value; }
		}
		public String UserAlias
		{
			get { return this.userAlias ; }
			set { this.userAlias = value ; }
		}
		public String UserName
		{
			get { return this.userName ; }
			set { this.userName = value ; }
		}
		public String Password
		{
			get { return this.password ; }
			set { this.password = value ; }
		}

		// player state
		public bool PlayerAvailable
		{
			get { return this.playerAvailable ; }
			set { this.playerAvailable = value ; }
		}
		public MSPlayedTrack CurrentTrack
		{
			get { return this.currentTrack ; }
			set { this.currentTrack = value ; }
		}
		public PlayingState PlayerState
		{
			get { return this.playerState ; }
			set { this.playerState = value ; }
		}
		public bool IsPlayingClip
		{
			get { return this.isPlayingClip ; }
			set { this.isPlayingClip = value ; }
		}
		public bool WasPlaying
		{
			get { return this.wasPlaying ; }
			set { this.wasPlaying = value ; }
		}
		public bool WMPAvailable
		{
			get { return this.wMPAvailable ; }
			set { this.wMPAvailable = value ; }
		}

		// recommendations
		public ArrayList RecTracks
		{
			get { return this.recTracks ; }
			set { this.recTracks = value ; }
		}

		// clips
		public String CurrentClipUri
		{
			get { return this.currentClipUri; }
			set { this.currentClipUri = value; }
		}

		// lists
		public ArrayList ContactList
		{
			get { return this.contactList ; }
			set { this.contactList = value ; }
		}
		public ArrayList InfluenceList
		{
			get { return this.influenceList ; }
			set { this.influenceList = value ; }
		}
		public ArrayList ListeningList
		{
			get { return this.listeningList ; }
			set { this.listeningList = value ; }
		}

        public string ProductString
        {
            get { return productString; }
        }


		///////////////////////////////////////////////////////////////////////

		// instance members
		private bool visible = false;
		private MSURLs uRLs;
		private String clientVersion;
        /// <summary>
        /// Starts at -1 and keeps that value until LibId is assigned.
        /// </summary>
        private long libId = -1;
        private String libraryFile;
        /// <summary>
        /// The default ALL is replaced by settings.PlayerType when InitDataManager runs.
        /// </summary>
        private PlayerType player = PlayerType.ALL;

        private int playerLibraryFileCount = 0;
        private int clientLibraryTrackCount = 0;
        private int clientLibraryRecognizedTrackCount = 0;

        /// <summary>
        /// Point is a value type, so CommunitySaveLocation returns a copy. To move the saved
        /// location, assign a whole new Point rather than changing X or Y on the returned value.
        /// </summary>
        private Point communitySaveLocation = new Point();
        private int communitySaveHeight = 0;
        private int communitySplitPosition = 0;
        private DisplayState commContactsDisplayState;
        private DisplayState commListenersDisplayState;

        private bool multiplePlayersInstalled = false;
        private PlayerType preferredPlayer;

        private MSTrack randomTrack;

        private bool isBuildingLibrary = false;

        private bool shareProfile = false;

        /// <summary>
        /// Strings come from the embedded SelteMex.res.SelteMex resources in the settings' language.
        /// </summary>
        public DataManager (SelteMexSettings settings)
        {
            // The base name must match the embedded resource path in this assembly. Otherwise
            // ResourceManager throws MissingManifestResourceException at the first string lookup,
            // not here.
            this.resManager = new SelteMexResourceManager("SelteMex.res.SelteMex", System.Reflection.Assembly.GetExecutingAssembly());
            // The culture is fixed at construction, so a later change to settings.Language is not
            // picked up by this instance.
            this.culture = CreateCultureInfo(settings.Language);
        }

        /// <summary>
        /// Copies the startup choices from settings. Calling it again overwrites any values set
        /// through the Player, MultiplePlayersInstalled or PreferredPlayer setters.
        /// </summary>
        public void InitDataManager (SelteMexSettings settings)
		{
            this.productString = settings.ProductString;
            MSLogger.info(productString);
            this.player = settings.PlayerType;
            // True only when settings report both players. For example, ITunesInstalled true with
            // WMPInstalled false gives false.
            this.multiplePlayersInstalled = settings.ITunesInstalled && settings.WMPInstalled;
            this.preferredPlayer = settings.PreferredPlayer;
		}


		public bool Visible
		{
			get { return this.visible ; }
			set { this.visible = value ; }
		}
		public MSURLs URLs
		{
			get { return this.uRLs ; }
			set { this.uRLs = value ; }
		}
		public String ClientVersion
		{
			get { return this.clientVersion ; }
			set { this.clientVersion = value ; }
		}
        public long LibId
        {
            get { return libId; }
            set { libId = value; }
        }
        public String LibraryFile
        {
            get { return libraryFile; }
            set { this.libraryFile = value; }
        }
        public PlayerType Player
        {
            get { return this.player; }
            set { this.player = value; }
        }
        public int PlayerLibraryFileCount
        {
            get { return this.playerLibraryFileCount ; }
            set { this.playerLibraryFileCount = value ; }
        }
        public int ClientLibraryTrackCount
        {
            get { return this.clientLibraryTrackCount; }
            set { this.clientLibraryTrackCount = value; }
        }
        public int ClientLibraryRecognizedTrackCount
        {
            get { return this.clientLibraryRecognizedTrackCount; }
            set { this.clientLibraryRecognizedTrackCount = value; }
        }
       
        public Point CommunitySaveLocation
        {
            get { return this.communitySaveLocation; }
            set { this.communitySaveLocation = value; }
        }
        public int CommunitySaveHeight
        {
            get { return communitySaveHeight; }
            set { this.communitySaveHeight = value; }
        }
        public int CommunitySplitPosition
        {
            get { return communitySplitPosition; }
            set { this.communitySplitPosition = value; }
        }
        public DisplayState CommContactDisplayState
        {
            get { return commContactsDisplayState; }
            set { this.commContactsDisplayState = value; }
        }
        public DisplayState CommListenersDisplayState
        {
            get { return commListenersDisplayState; }
            set { this.commListenersDisplayState = value; }
        }

        public bool MultiplePlayersInstalled
        {
            get { return multiplePlayersInstalled; }
            set { this.multiplePlayersInstalled = value; }
        }
        public PlayerType PreferredPlayer
        {
            get { return preferredPlayer; }
            set { this.preferredPlayer = value; }
        }
        public MSTrack RandomTrack
        {
            set { this.randomTrack = value; }
            get { return randomTrack; }
        }
        public bool IsBuildingLibrary
        {
            set { this.isBuildingLibrary = value; }
            get { return isBuildingLibrary; }
        }
        public bool ShareProfile
        {
            set { this.shareProfile = value; }
            get { return this.shareProfile; }
        }

        /// <summary>
        /// Maps each supported language to a specific culture name, and any other enum value falls
        /// back to en-US, the same as ENGLISH. For example, FRENCH gives fr-FR, while a value cast
        /// from an undefined number gives en-US.
        /// </summary>
        private CultureInfo CreateCultureInfo(SupportedLang lang)
        {
            switch (lang)
            {
                case SupportedLang.ENGLISH:
                    return new CultureInfo("en-US");
                case SupportedLang.SPANISH:
                    return new CultureInfo("es-ES");
                case SupportedLang.GERMAN:
                    return new CultureInfo("de-DE");
                case SupportedLang.FRENCH:
                    return new CultureInfo("fr-FR");
                default:
                    return new CultureInfo("en-US");

            }
        }
        #endregion
	}
}
