/*
 * Keeps the client's per-user settings: the login, the preferred player, whether each player was
 * installed, the main and community window layout, and a library id and state for each player. The
 * constructor fills defaults, then reads the version from the app config, the language from the
 * registry and the rest from an XML file under local application data. Save writes those elements
 * back with the same names. InitSettings chooses the active player; after that, the product
 * string, the library file path and the library id and state accessors all use that player's
 * "itunes" or "wmp" entry.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Xml;


using Microsoft.Win32;
using WelriRia;

namespace SelteMex
{
    public class SelteMexSettings
	{
        #region Private members

        /// <summary>
        /// Product strings that GetProductString returns for the two player types.
        /// </summary>
        private const string ITUNESPROD = "SelteMex-W-I";
        private const string WMPPROD = "SelteMex-W-W";
        private const string MAINSETTINGSDIR = "SelteMex";
        private const string SETTINGSFILENAME = "SelteMex.config";

        /// <summary>
        /// Folders under local application data that hold each player's library file;
        /// GetLocalLibraryPath joins one of them with LIBFILENAME.
        /// </summary>
        private const string ITUNESDIR = "SelteMex_iTunes";
        private const string WMPDIR = "SelteMex_WMP";
        private const string LIBFILENAME = "SelteMexLib";

		private const String REGKEY = "SOFTWARE\\BelleVio\\SelteMex";

        /// <summary>
        /// Keys shared by libIds and libraryStates; they are also the XML element names for the two
        /// installed flags.
        /// </summary>
        private const string LIBKEYITUNES = "itunes";
        private const string LIBKEYWMP = "wmp";

        /// <summary>
        /// Maps "itunes" or "wmp" to a LibraryState. Save writes a state only for a key that also
        /// has an entry in libIds.
        /// </summary>
        private Hashtable libraryStates = null;
        private PlayerType preferredPlayer;
        private bool iTunesInstalled = false;
        private bool wMPInstalled = false;

        /// <summary>
        /// Set only by InitSettings. Until then it holds the enum's zero value, and the per-player
        /// methods treat any value other than ITUNES as WMP.
        /// </summary>
        private PlayerType playerType;
        private string currVersion;
        private string product;
        private string userName;
        private string password;
        private string settingsFile;
        private string localLibFile;
        private SupportedLang language;
        /// <summary>
        /// Maps "itunes" or "wmp" to a library id; the constructor stores each id as a long.
        /// </summary>
        private Hashtable libIds;
        private Point mainSaveLocation;
        private bool visible;
        private Point communitySaveLocation;
        private int communitySaveHeight;
        private int communitySplitPosition;
        private DisplayState commContactsDisplayState;
        private DisplayState commListenersDisplayState;

        #endregion

        #region Properties

        public PlayerType PreferredPlayer
        {
            set { preferredPlayer = value; }
            get { return preferredPlayer; }
        }
        public bool ITunesInstalled
        {
            set { iTunesInstalled = value; }
            get { return iTunesInstalled; }
        }
        public bool WMPInstalled
        {
            set { wMPInstalled = value; }
            get { return wMPInstalled; }
        }
        public PlayerType PlayerType
        {
            get { return playerType; }
        }
        public string CurrentVersion
        {
            get { return currVersion; }
        }
        public string ProductString
        {
            get { return product; }
        }
        public string UserName
        {
            set { userName = value; }
            get { return userName; }
        }
        public string Password
        {
            set { password = value; }
            get { return password; }
        }
        public string LibraryFile
        {
            set { localLibFile = value; }
            get { return localLibFile; }
        }
        public SupportedLang Language
        {
            get { return language; }
        }
        public Hashtable LibraryIdTable
        {
            get { return libIds; }
        }
        public Point MainSaveLocation
        {
            get { return this.mainSaveLocation; }
            set { this.mainSaveLocation = value; }
        }
        public bool Visible
        {
            get { return this.visible; }
            set { this.visible = value; }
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

        #endregion

        #region Public Methods

        /// <summary>
        /// Version from the app config, language from the registry, and the rest from the file
        /// Save writes (defaults when it is missing). Whether each player is installed is read as
        /// last saved; PlayerInteropFactory.NeedToShowPlayerPrefs compares it with the App Paths keys.
        /// </summary>
        public SelteMexSettings()
        {
            userName = string.Empty;
            password = string.Empty;
            preferredPlayer = PlayerType.ALL;
            // visible to others, as the main menu's item is designed ticked
            visible = true;
            // the community window's designed height and splitter position
            communitySaveHeight = 300;
            communitySplitPosition = 160;
            libIds = new Hashtable();
            libraryStates = new Hashtable();
            LoadFromAppConfig();
            ReadSettingsFromRegistry();
            settingsFile = GetSettingsFilePath();
            // With no file yet, the defaults above stay in place. GetSettingsFilePath has already
            // created the folder that Save will write into.
            if (!File.Exists(settingsFile))
            {
                return;
            }
            // Fields are read one after another. A missing element makes the indexer return null,
            // so InnerText throws; fields read before it keep their new values, later ones keep
            // their defaults, and the catch only logs.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(settingsFile);
                XmlElement config = doc.DocumentElement;
                userName = config["username"].InnerText;
                // The element holds the base64 of DPAPI-protected ASCII bytes, in the form Save
                // writes it.
                byte[] savedPassword = Convert.FromBase64String(config["password"].InnerText);
                try
                {
                    // If Unprotect throws a CryptographicException, the catch below turns the
                    // decoded bytes straight into text instead.
                    password = Encoding.ASCII.GetString(ProtectedData.Unprotect(savedPassword, null, DataProtectionScope.CurrentUser));
                }
                catch (CryptographicException)
                {
                    // a password saved only base64-encoded is read as it is
                    password = Encoding.ASCII.GetString(savedPassword);
                }
                iTunesInstalled = Convert.ToBoolean(config[LIBKEYITUNES].InnerText);
                wMPInstalled = Convert.ToBoolean(config[LIBKEYWMP].InnerText);
                // Parses the enum name that Save wrote with ToString, such as "ITUNES". An unknown
                // name throws here, and the fields after it keep their defaults.
                preferredPlayer = (PlayerType) Enum.Parse(typeof(PlayerType), config["player"].InnerText);
                mainSaveLocation = new Point(Convert.ToInt32(config["mainSaveLocation_X"].InnerText),
                    Convert.ToInt32(config["mainSaveLocation_Y"].InnerText));
                visible = Convert.ToBoolean(config["visible"].InnerText);
                communitySaveLocation = new Point(Convert.ToInt32(config["communitySaveLocation_X"].InnerText),
                    Convert.ToInt32(config["communitySaveLocation_Y"].InnerText));
                communitySaveHeight = Convert.ToInt32(config["communitySaveHeight"].InnerText);
                communitySplitPosition = Convert.ToInt32(config["communitySplitPosition"].InnerText);
                // Both display states are stored as their integer values, matching the casts in
                // Save.
                commContactsDisplayState = (DisplayState) Convert.ToInt32(config["commContactsDisplayState"].InnerText);
                commListenersDisplayState = (DisplayState) Convert.ToInt32(config["commListenersDisplayState"].InnerText);
                foreach (XmlElement lib in config["libraries"].GetElementsByTagName("library"))
                {
                    string libType = lib.GetAttribute("type");
                    // A library element with empty text records no id. For example, <library
                    // type="wmp" state="2"/> sets only libraryStates["wmp"] to (LibraryState)2.
                    if (lib.InnerText.Length > 0)
                    {
                        libIds[libType] = Convert.ToInt64(lib.InnerText);
                    }
                    if (lib.HasAttribute("state"))
                    {
                        libraryStates[libType] = (LibraryState) Convert.ToInt32(lib.GetAttribute("state"));
                    }
                }
            }
            catch (Exception e)
            {
                MSLogger.warn("Could not read settings file " + settingsFile, e);
            }
        }

        /// <summary>
        /// Must be called before the product string, library path or per-player accessors are used.
        /// It also creates the player's library folder.
        /// </summary>
        public void InitSettings (PlayerType player)
        {
            this.playerType = player;
            this.product = GetProductString();
            this.localLibFile = GetLocalLibraryPath();
        }

        #endregion

        #region Private Methods

        private string GetProductString()
        {
            // Any type other than ITUNES or WMP, such as ALL, gives an empty product string.
            if (playerType == PlayerType.ITUNES)
            {
                return ITUNESPROD;
            }
            else if (playerType == PlayerType.WMP)
            {
                return WMPPROD;
            }
            else return string.Empty;
        }

		private void LoadFromAppConfig()
		{
			// AppSettings returns null when the key is absent, and the log line then ends after
			// "Client version ".
			currVersion = ConfigurationSettings.AppSettings["ClientVersion"];
            MSLogger.info("Client version " + currVersion);
		}

        private string GetSettingsFilePath()
        {
            // The SelteMex folder is created here so that Save can later create the settings file
            // inside it.
            string appPath = Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData) +
                "\\" + MAINSETTINGSDIR;
            if (!Directory.Exists (appPath))
            {
                Directory.CreateDirectory (appPath);
            }
            return appPath + "\\" + SETTINGSFILENAME;
        }

		private void ReadSettingsFromRegistry()
		{

			try
			{
				RegistryKey hklm = Registry.LocalMachine;
				// OpenSubKey opens the key read-only and returns null when it does not exist,
				// which leads to the English fallback.
				RegistryKey keyForSetting = hklm.OpenSubKey(REGKEY);
				if (keyForSetting != null)
				{
					// The value is read as a string, defaulting to "1033", then converted to an
					// int and mapped by MSUtility.GetSupportedLang. A value that is not a string
					// fails the cast and reaches the catch, which sets English.
					language = MSUtility.GetSupportedLang(Convert.ToInt32((String) keyForSetting.GetValue("Language", "1033")));
				}
				else
				{
					language = SupportedLang.ENGLISH;
				}
			}
			catch (Exception)
			{
				language = SupportedLang.ENGLISH;
			}
		}

        private string GetLocalLibraryPath()
        {
            string appPath = Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData) +
                "\\";
            // Every player other than ITUNES uses the WMP folder, e.g.
            // LocalApplicationData\SelteMex_WMP\SelteMexLib.
            if (playerType == PlayerType.ITUNES)
            {
                appPath += ITUNESDIR;
            }
            else
            {
                appPath += WMPDIR;
            }
            if (!Directory.Exists (appPath))
            {
                Directory.CreateDirectory (appPath);
            }
            return appPath + "\\" + LIBFILENAME;
       }

        public void Save()
        {
            // Writes over the file whose path the constructor worked out; the element names below
            // are the ones the constructor reads back.
            XmlTextWriter xmlwriter = new XmlTextWriter(this.settingsFile, Encoding.ASCII);   

            // set some formatting properties 
            xmlwriter.Formatting = Formatting.Indented;
            xmlwriter.WriteStartDocument();

            xmlwriter.WriteStartElement("config");
            xmlwriter.WriteElementString("username", this.userName);
            // The password is protected for the current user, then base64-encoded, the reverse of
            // the constructor's read.
            xmlwriter.WriteElementString("password", Convert.ToBase64String(ProtectedData.Protect(Encoding.ASCII.GetBytes(this.password), null, DataProtectionScope.CurrentUser)));
            xmlwriter.WriteElementString(LIBKEYITUNES, iTunesInstalled.ToString());
            xmlwriter.WriteElementString(LIBKEYWMP, wMPInstalled.ToString());
            xmlwriter.WriteElementString("player", preferredPlayer.ToString());
            xmlwriter.WriteElementString("mainSaveLocation_X", this.MainSaveLocation.X.ToString());
            xmlwriter.WriteElementString("mainSaveLocation_Y", this.MainSaveLocation.Y.ToString());
            xmlwriter.WriteElementString("visible", this.visible.ToString());
            xmlwriter.WriteElementString("communitySaveLocation_X", this.CommunitySaveLocation.X.ToString());
            xmlwriter.WriteElementString("communitySaveLocation_Y", this.CommunitySaveLocation.Y.ToString());
            xmlwriter.WriteElementString("communitySaveHeight", this.communitySaveHeight.ToString());
            xmlwriter.WriteElementString("communitySplitPosition", this.communitySplitPosition.ToString());
            xmlwriter.WriteElementString("commContactsDisplayState", ((int) this.commContactsDisplayState).ToString());
            xmlwriter.WriteElementString("commListenersDisplayState", ((int) this.commListenersDisplayState).ToString());
            xmlwriter.WriteStartElement("libraries");
            // Only keys present in libIds are written, so a state recorded for a player with no id
            // is not saved. The state attribute is added only when one exists.
            foreach (string lib_type in this.libIds.Keys)
            {
                xmlwriter.WriteStartElement("library");
                xmlwriter.WriteAttributeString("type", lib_type);
                if (libraryStates[lib_type] != null)
                {
                    xmlwriter.WriteAttributeString("state", ((int) libraryStates[lib_type]).ToString());
                }
                if (libIds[lib_type] != null)
                {
                    xmlwriter.WriteString(libIds[lib_type].ToString());
                }
                xmlwriter.WriteEndElement();
            }
            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndElement();
            xmlwriter.WriteEndDocument();

            // commit and close the file
            xmlwriter.Flush();
            xmlwriter.Close();
        }

        /// <summary>
        /// Before InitSettings the path is null, and File.Exists returns false for it.
        /// </summary>
        public bool LibraryExists()
        {
            if (File.Exists(this.localLibFile))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns -1 when the active player's key has no id, as on first run.
        /// </summary>
        public long GetLibId()
        {
            if (playerType == PlayerType.ITUNES)
            {
                if (this.libIds.ContainsKey(LIBKEYITUNES))
                {
                    return Convert.ToInt64(libIds[LIBKEYITUNES]);
                }
            }
            else
            {
                if (this.libIds.ContainsKey(LIBKEYWMP))
                {
                    return Convert.ToInt64(libIds[LIBKEYWMP]);
                }
            }
            return -1;
        }

        /// <summary>
        /// The id stays in memory only until Save writes it under the active player's element.
        /// </summary>
        public void SetLibId (long id)
        {
            if (playerType == PlayerType.ITUNES)
            {
                libIds[LIBKEYITUNES] = id;
            }
            else
            {
                libIds[LIBKEYWMP] = id;
            }
        }

        /// <summary>
        /// Returns UNKNOWN when no state has been loaded or set for the active player.
        /// </summary>
        public LibraryState GetLibraryState()
        {
            if (playerType == PlayerType.ITUNES)
            {
                if (libraryStates.ContainsKey(LIBKEYITUNES))
                {
                    return (LibraryState) libraryStates[LIBKEYITUNES];
                }
            }
            else
            {
                if (libraryStates.ContainsKey(LIBKEYWMP))
                {
                    return (LibraryState) libraryStates[LIBKEYWMP];
                }
            }
            return LibraryState.UNKNOWN;
        }

        /// <summary>
        /// Like SetLibId, the state lasts beyond this run only after Save, and only when the same
        /// player also has an id.
        /// </summary>
        public void SetLibraryState (LibraryState status)
        {
            if (playerType == PlayerType.ITUNES)
            {
                libraryStates[LIBKEYITUNES] = status;
            }
            else
            {
                libraryStates[LIBKEYWMP] = status;
            }
        }

        #endregion
    }
}
