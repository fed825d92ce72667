using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Xml;

namespace WelriRia
{
    /// <summary>
    /// Encapsulates a Playlist with content
    /// </summary>
    public class MSPlaylist : MSBase
    {
        #region Page Class
        /// <summary>
        /// Class for holding selteMex Page information
        /// Used only when processing Playlists
        /// </summary>
        private class Page
        {
            public int id;
            public string url;

            /// <summary>
            /// Constructor
            /// </summary>
            public Page()
            {
                id = -1;
                url = "";
            }

            
        }
        #endregion

        #region Public Fields
        /// <summary>
        /// Maximum tracks in a playlist 
        /// only limited by the array size in SelteMex server
        /// </summary>
        public const int MAX_TRACKS = 1000;

        /// <summary>
        /// ArrayList of tracks for this playlist
        /// </summary>
        private ArrayList tracks = null;
        public ArrayList Tracks
        {
            get
            {
                if (tracks == null) {
                    tracks = new ArrayList();
                }
                return tracks;
            }
            set { tracks = value; }
        }

        /// <summary>
        /// ArrayList of Personal Track Tags
        /// </summary>
        private ArrayList personalTags = null;
        public ArrayList PersonalTags
        {
            get
            {
                if (personalTags == null) {
                    personalTags = new ArrayList();
                }
                return personalTags;
            }
            set { personalTags = value; }
        }

        /// <summary>
        /// ArrayList of Community Track Tags
        /// </summary>
        private ArrayList communityTags = null;
        public ArrayList CommunityTags
        {
            get
            {
                if (communityTags == null) {
                    communityTags = new ArrayList();
                }
                return communityTags;
            }
            set { communityTags = value; }
        }

        /// <summary>
        /// Name of person creating the playlist
        /// </summary>
        private string creator = null;
        public string Creator
        {
            get
            {
                if (creator == null) {
                    creator = "";
                }
                return creator;
            }
        }

        /// <summary>
        /// Description of the content of the playlist
        /// </summary>
        private string annotation = null;
        public string Annotation
        {
            get
            {
                if (annotation == null) {
                    annotation = "";
                }
                return annotation;
            }
        }

        /// <summary>
        /// Date of playlist creation
        /// </summary>
        private DateTime date = DateTime.Now;
        public DateTime Date
        {
            get { return date; }
        }

        /// <summary>
        /// Specifies that there were more playlists (max 1000) available
        /// </summary>
        private bool tooBig = false;
        public bool PlaylistTooBig
        {
            get { return tooBig; }
            set { tooBig = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public MSPlaylist() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msId"></param>
        /// <param name="name"></param>
        /// <param name="contentURI"></param>
        public MSPlaylist(long msId, string name, string contentURI)
            : base(msId, name, contentURI)
        {

        }

        /// <summary>
        /// Initialize object from Stream of an XSPF format XML file 
        /// </summary>
        /// <param name="stream">Playlist XML file</param>
        public MSPlaylist(Stream stream)
        {
            // A null stream is rejected before any reader is built, so the parse below always has
            // input to read.
            if (stream == null) {
                throw new NoNullAllowedException("MSPlaylist stream was Null");
            }
            XmlTextReader xmlReader = new XmlTextReader(stream);
            // With the resolver cleared, external DTDs and entities named in the file are never
            // fetched while parsing.
            xmlReader.XmlResolver = null;
            try {
                // Each branch below advances the reader itself, so this loop resumes on whatever
                // node the helper stopped at.
                while (xmlReader.Read()) {
                    if (xmlReader.NodeType == XmlNodeType.Element) {
                        if (xmlReader.Name.Equals("title")) {
                            this.Name = getNodeValue(xmlReader);
                        } else if (xmlReader.Name.Equals("creator")) {
                            this.creator = getNodeValue(xmlReader);
                        } else if (xmlReader.Name.Equals("annotation")) {
                            this.annotation = getNodeValue(xmlReader);
                        } else if (xmlReader.Name.Equals("date")) {
                            // 2007-06-05T02:47:02+02:00 - ignore milliseconds (not important)
                            String datestr = getNodeValue(xmlReader);
                            try {
                                // The date text arrives as shown in the sample above; if it fails
                                // to parse, the field keeps the value it was given at
                                // construction, which is the moment the object was made.
                                date = DateTime.Parse(datestr);
                            } catch (Exception) {
                                // Invalid date formats cause a parse error, so such dates are simply ignored.
                                continue;
                            }
                        } else if (xmlReader.Name.Equals("link")) {
                            this.ContentURI = getNodeValue(xmlReader);
                        } else if (xmlReader.Name.Equals("extension")) {
                            // A playlist-level extension replaces both tag lists, so when several
                            // extension nodes appear only the tags from the last one are kept.
                            this.personalTags = new ArrayList();
                            this.communityTags = new ArrayList();
                            processExtensionNode(xmlReader, null, this.personalTags, this.communityTags);
                        } else if (xmlReader.Name.Equals("trackList")) {
                            // The whole track list is parsed in one call, and the result replaces
                            // any tracks held before.
                            this.tracks = processTrackListNode(xmlReader);
                        }
                    }
                }
                // The reader is closed only on success; on a parse error it is left open and the
                // original exception is replaced by a generic one.
                xmlReader.Close();
            } catch (Exception e) {
                throw new Exception("Error parsing playlist, please check format");
            }
        }
        #endregion

        #region Playlist XML File Parsing Functions
        /// <summary>
        /// Parses body of selteMex Playlist
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        private static ArrayList processTrackListNode(XmlTextReader xmlReader)
        {
            ArrayList tracks = new ArrayList();
            // The loop stops at end of file, at an empty trackList element, or at the closing
            // trackList tag.
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement && xmlReader.Name.Equals("trackList"))
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("trackList"))
                )
            {

                // Read happens before the name test, so the opening trackList node itself is never
                // treated as a track.
                xmlReader.Read();
                if (xmlReader.Name.Equals("track")) {
                    MSTrack tmp = processTrackNode(xmlReader);
                    if (tmp != null) {
                        // Tracks without a title come back as null and are dropped here.
                        tracks.Add(tmp);
                    }
                }
            }

            return tracks;
        }


        /// <summary>
        /// Helper function for parsing Tracks (called by ProcessTrackListNode)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        private static MSTrack processTrackNode(XmlTextReader xmlReader)
        {
            // The false argument has the same meaning that MSRecTrack relies on when it calls this
            // constructor.
            MSTrack track = new MSTrack(false);
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement && xmlReader.Name.Equals("track"))
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("track"))
                )
            {


                xmlReader.Read();

                // This test stands alone rather than starting the else-if chain, so after a title
                // the chain below still runs on the node the reader is now on.
                if (xmlReader.Name.Equals("title")) {
                    track.Name = getNodeValue(xmlReader); 
                }
                if (xmlReader.Name.Equals("location")) {
                    MSFile file = new MSFile();
                    file.Name = getNodeValue(xmlReader);
                    track.File = file;

                } else if (xmlReader.Name.Equals("creator")) {
                    track.Artist = new MSArtist();
                    track.Artist.Name = getNodeValue(xmlReader);
                } else if (xmlReader.Name.Equals("image")) {
                    track.Image = getNodeValue(xmlReader);
                } else if (xmlReader.Name.Equals("album")) {
                    track.Album = new MSAlbum();
                    track.Album.Name = getNodeValue(xmlReader);
                } else if (xmlReader.Name.Equals("duration")) {
                    try {
                        // A duration that is missing or not a number leaves the track's default
                        // value unchanged.
                        track.Duration = Int32.Parse(getNodeValue(xmlReader));
                    } catch (Exception e) {
                    }
                } else if (xmlReader.Name.Equals("meta")) {
                    string attr = "";
                    string value = "";
                    // This inner loop starts on the meta element, so its rel attribute is picked
                    // up before the loop moves into the text and then the end tag.
                    while (!xmlReader.EOF &&
                        !(xmlReader.NodeType == XmlNodeType.Element &&
                        xmlReader.IsEmptyElement)
                        && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("meta"))
                        )
                    {
                        if (xmlReader.GetAttribute("rel") != null) {
                            attr = xmlReader.GetAttribute("rel");
                        }
                        // Text is concatenated across nodes; the element and end nodes add
                        // nothing, so value holds just the text content.
                        value += xmlReader.Value;
                        xmlReader.Read();
                    }

                    // Only the year and genre rel values are recognised; any other meta is read
                    // and then thrown away.
                    if (attr.Equals("http://www.musicstrands.com/pdj/xspfext/year")) {
                        try {
                            // A year that is not a whole number is ignored and the default stays.
                            track.Year = Int32.Parse(value);
                        } catch (Exception e) {
                        }
                    } else if (attr.Equals("http://www.musicstrands.com/pdj/xspfext/genre")) {
                        MSGenre genre = new MSGenre();
                        genre.Name = value;

                        track.Genre = genre;
                    }
                } else if (xmlReader.Name.Equals("extension")) {
                    // Track tags go into the track's own lists, and site info can fill in the ids
                    // and links of the track, artist and album.
                    processExtensionNode(xmlReader, track, track.PersonalTags, track.CommunityTags);
                }
            }

            // A track with no title counts as invalid, and the caller skips it.
            if (track.Name == null || track.Name.Equals("")) {
                track = null;
            }

            return track;
        }

        /// <summary>
        /// Process Extension node from selteMex playlist file
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="track">MSTrack Object (If available, may be null)</param>
        /// <param name="personalTags">Personal Tags for MSTrack</param>
        /// <param name="communityTags">Community Tags for MSTrack</param>
        private static void processExtensionNode(XmlTextReader xmlReader, MSTrack track, ArrayList personalTags, ArrayList communityTags)
        {
            // Unlike the other loops, this one does not stop at empty elements, so a self-closing
            // tag inside the extension does not end it early.
            while (!xmlReader.EOF
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("extension"))
                )
            {

                xmlReader.Read();
                if (xmlReader.Name.Equals("siteInfo")) {
                    // At playlist level the track is null, so a siteInfo node there would fail
                    // once it reaches a page element.
                    processSiteInfoNode(xmlReader, track);
                } else if (xmlReader.Name.Equals("tags")) {
                    processTagsNode(xmlReader, personalTags, communityTags);
                }
            }
        }

        /// <summary>
        /// Process SiteInfo Node (only occurs for track nodes)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="track">MSTrack Object, contains Artist object and Album object</param>
        private static void processSiteInfoNode(XmlTextReader xmlReader, MSTrack track)
        {
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("siteInfo"))
                )
            {

                xmlReader.Read();
                if (xmlReader.Name.Equals("trackPage")) {
                    Page tmp = processPageNode(xmlReader);
                    if (tmp != null) {
                        // Each page dereferences the track's Artist or Album, so the creator and
                        // album elements must come before siteInfo or those objects may not exist.
                        track.MsId = tmp.id;
                        track.ContentURI = tmp.url;
                    }

                } else if (xmlReader.Name.Equals("artistPage")) {
                    Page tmp = processPageNode(xmlReader);
                    if (tmp != null) {
                        track.Artist.MsId = tmp.id;
                        track.Artist.ContentURI = tmp.url;
                    }

                } else if (xmlReader.Name.Equals("albumPage")) {
                    Page tmp = processPageNode(xmlReader);
                    if (tmp != null) {
                        track.Album.MsId = tmp.id;
                        track.Album.ContentURI = tmp.url;
                    }
                }
            }
        }

        /// <summary>
        /// Helper function to parse Track SiteInfo page pages
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns></returns>
        private static Page processPageNode(XmlTextReader xmlReader)
        {
            Page page = new Page();
            string idStr = "";
            // Any closing tag ending in "Page" ends the loop, which is why trackPage, artistPage
            // and albumPage can all share this helper.
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.EndsWith("Page"))
                )
            {

                if (xmlReader.GetAttribute("id") != null) {
                    // The id is appended rather than assigned, so an id attribute seen on more
                    // than one node is joined into a single string before parsing.
                    idStr += xmlReader.GetAttribute("id");
                }
                // The URL is built up from every node's value, and only the text node adds
                // anything.
                page.url += xmlReader.Value;
                xmlReader.Read();
            }

            try {
                // If the id is missing or not a number, it stays at -1 and the URL is still
                // returned.
                page.id = Int32.Parse(idStr);
            } catch (Exception e) {
            }

            // The result is never null, so the callers' null checks always pass.
            return page;
        }




        /// <summary>
        /// Helper function to parse Track Tags (SiteInfo node) 
        /// Calls processUserTagsNode and processCommunityTagsNode
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="personalTags">ArrayList of MSTrackTag (may be Null)</param>
        /// <param name="communityTags">ArrayList of MSTrackTag (may be Null)</param>
        private static void processTagsNode(XmlTextReader xmlReader, ArrayList personalTags, ArrayList communityTags)
        {
            // Like processExtensionNode, this loop ignores empty elements, so an empty userTags or
            // communityTags element does not stop it.
            while (!xmlReader.EOF
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("tags"))
                )
            {



                xmlReader.Read();
                if (xmlReader.Name.Equals("userTags")) {
                    processUserTagsNode(xmlReader, personalTags);
                } else if (xmlReader.Name.Equals("communityTags")) {
                    processCommunityTagsNode(xmlReader, communityTags);
                }
            }
        }

        /// <summary>
        /// Helper function to parse User Tags (Called by processTagsNode)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="personalTags">ArrayList of MSPersonalTag (may not be Null, will be filled)</param>
        private static void processUserTagsNode(XmlTextReader xmlReader, ArrayList personalTags)
        {
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("userTags"))
                )
            {

                xmlReader.Read();
                if (xmlReader.Name.Equals("tag")) {
                    MSPersonalTag personalTag = processUserTagNode(xmlReader);
                    if (personalTag != null) {
                        // Tag elements with empty text produce no tag object and are skipped.
                        personalTags.Add(personalTag);
                    }
                }
            }
        }

        /// <summary>
        /// Helper function to parse Community Tags (Called by processTagsNode)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <param name="communityTags">ArrayList of MSTrackTags (may not be Null, will be filled)</param>
        private static void processCommunityTagsNode(XmlTextReader xmlReader, ArrayList communityTags)
        {
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("communityTags"))
                )
            {

                xmlReader.Read();
                if (xmlReader.Name.Equals("tag")) {
                    MSCommunityTag communityTag = processCommunityTagNode(xmlReader);
                    if (communityTag != null) {
                        communityTags.Add(communityTag);
                    }
                }
            }
        }

        /// <summary>
        /// Helper function to parse a User Tag (called by processUserTagsNode)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns>MSPersonalTag (may be Null)</returns>
        private static MSPersonalTag processUserTagNode(XmlTextReader xmlReader)
        {
            string tagStr = "";
            string strengthStr = "";
            string typeStr = "";

            MSPersonalTag personalTag = null;
            // The loop starts on the tag element, so attributes are read from it first, then its
            // text is gathered until the closing tag.
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("tag"))
                )
            {


                if (xmlReader.GetAttribute("type") != null) {
                    // The type is collected here but never used for personal tags.
                    typeStr += xmlReader.GetAttribute("type");
                }

                if (xmlReader.GetAttribute("strength") != null) {
                    strengthStr += xmlReader.GetAttribute("strength");
                }
                
                tagStr += xmlReader.Value;
                xmlReader.Read();
            }
            if (!tagStr.Equals("")) {
                personalTag = new MSPersonalTag();

                personalTag.Name = tagStr;
                try {
                    // If the strength is missing or not a number, Strength keeps its default.
                    personalTag.Strength = Int32.Parse(strengthStr);
                } catch (Exception e) {
                }
            }

            return personalTag;
        }

        /// <summary>
        /// Helper function to parse Community tag (called by processCommunityTagsNode)
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns>MSCommunityTag (may be Null)</returns>
        private static MSCommunityTag processCommunityTagNode(XmlTextReader xmlReader)
        {
            string tagStr = "";
            string strengthStr = "";
            string typeStr = "";
            MSCommunityTag communityTag = null;
            while (!xmlReader.EOF &&
                !(xmlReader.NodeType == XmlNodeType.Element &&
                xmlReader.IsEmptyElement)
                && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name.Equals("tag"))
                )
            {



                if (xmlReader.GetAttribute("type") != null) {
                    typeStr += xmlReader.GetAttribute("type");
                }

                if (xmlReader.GetAttribute("strength") != null) {
                    strengthStr += xmlReader.GetAttribute("strength");
                }
                
                tagStr += xmlReader.Value;
                xmlReader.Read();
            }
            if (!tagStr.Equals("")) {
                communityTag = new MSCommunityTag();
                communityTag.Name = tagStr;

                try {
                    // A missing or non-numeric type leaves TagType at its default; the serializer
                    // never writes a type attribute, so tags that are written out and read back
                    // keep only that default.
                    communityTag.TagType = Int32.Parse(typeStr);
                } catch (Exception e) {
                }

                try {
                    communityTag.Strength = Int32.Parse(strengthStr);
                } catch (Exception e) {
                }
            }

            return communityTag;
        }

        /// <summary>
        /// Convienience function to parse a non-nested Element node (no attributes)i
        /// by concatentating all the results (DataNode and EndNode can both have data)
        /// Does NOT work with any subnodes in this tag - use sparingly
        /// </summary>
        /// <param name="xmlReader"></param>
        /// <returns>concatenated string</returns>
        private static string getNodeValue(XmlTextReader xmlReader)
        {
            // Reading goes on up to the first end element, so a nested child element would end the
            // value early and leave its parent's end tag for the caller.
            string val = "";
            if (xmlReader.IsEmptyElement) {
                return val;
            }
            while (!xmlReader.EOF
                && xmlReader.NodeType != XmlNodeType.EndElement
                ) {
                xmlReader.Read();
                // The end element's value is empty, so only the text nodes contribute to the
                // result.
                val += xmlReader.Value;
            }
            return val;
        }
        #endregion

        #region Output Playlist in xml
        /// <summary>
        /// Helper function to outputTracks
        /// </summary>
        /// <returns></returns>
        private string outputTrackList(bool useFullPaths)
        {
            string str = "";
            str += "<trackList>";
            for (int i = 0; i < this.Tracks.Count; i++) {
                str += outputTrack((MSTrack)this.Tracks[i], useFullPaths);
            }
            str += "</trackList>";
            return str;
        }


        /// <summary>
        /// Helper function for outputTracktList
        /// </summary>
        /// <param name="track"></param>
        /// <returns></returns>
        private string outputTrack(MSTrack track, bool useFullPaths)
        {
            string str = "<track>";
            // This throws if a track has no File; when full paths are off, only the file name is
            // written, with no folder.
            string location = (useFullPaths) ? makeXmlSafe(track.File.Name) : makeXmlSafe(Path.GetFileName(track.File.Name));
            str += "<location>" + location + "</location>";
            str += "<title>" + makeXmlSafe(track.Name) + "</title>";
            str += "<creator>" + makeXmlSafe(track.Artist.Name) + "</creator>";
            // The image and page URLs are escaped like the other element text.
            str += "<image>" + makeXmlSafe(track.Image ?? "") + "</image>";
            str += "<album>" + makeXmlSafe(track.Album.Name) + "</album>";
            str += "<duration>" + track.Duration + "</duration>";
            str += "<meta rel=\"http://www.musicstrands.com/pdj/xspfext/year\">" + track.Year + "</meta>";
            // Artist, Album and Genre must all be set on every track, or this output throws.
            str += "<meta rel=\"http://www.musicstrands.com/pdj/xspfext/genre\">" + makeXmlSafe(track.Genre.Name) + "</meta>";

            str += "<extension application=\"http://www.musicstrands.com/pdj/xspgext/siteInfo\">";
            str += "<siteInfo>";
            str += "<trackPage id=\"" + track.MsId + "\">" + makeXmlSafe(track.ContentURI ?? "") + "</trackPage>";
            str += "<artistPage id=\"" + track.Artist.MsId + "\">" + makeXmlSafe(track.Artist.ContentURI ?? "") + "</artistPage>";
            str += "<albumPage id=\"" + track.Album.MsId + "\">" + makeXmlSafe(track.Album.ContentURI ?? "") + "</albumPage>";
            str += "</siteInfo>";
            str += "</extension>";

            // The tags extension is always written, with empty userTags and communityTags elements
            // when there are no tags, so the reader always finds both.
            str += outputTags(track.PersonalTags, track.CommunityTags);

            str += "</track>";

            return str;
        }

        /// <summary>
        /// Helper function fo outputTrack
        /// </summary>
        /// <param name="personalTags"></param>
        /// <param name="communityTags"></param>
        /// <returns></returns>
        private string outputTags(ArrayList personalTags, ArrayList communityTags)
        {
            string str = "";
            str += "<extension application=\"http://www.musicstrands.com/pdj/xspftext/tags\">";
            str += "<tags>";

            if (personalTags != null && personalTags.Count > 0) {
                str += "<userTags>";
                str += outputPersonalTags(personalTags);
                str += "</userTags>";
            } else {
                str += "<userTags/>";
            }


            if (communityTags != null && communityTags.Count > 0) {
                str += "<communityTags>";
                str += outputCommunityTags(communityTags);
                str += "</communityTags>";
            } else {
                str += "<communityTags/>";
            }

            str += "</tags></extension>";

            return str;
        }


        /// <summary>
        /// Helper function 
        /// </summary>
        /// <param name="personalTags"></param>
        /// <returns></returns>
        private string outputPersonalTags(ArrayList personalTags)
        {
            string str = "";
            for (int i = 0; i < personalTags.Count; i++) {
                MSPersonalTag personalTag = (MSPersonalTag)personalTags[i];
                str += "<tag ";
                // -1 is the default strength, so it means "unset", and the attribute is left out.
                if (personalTag.Strength != -1) {
                    str += " strength=\"" + personalTag.Strength + "\"";
                }
                str += ">" + makeXmlSafe(personalTag.Name) + "</tag>";
            }
            return str;
        }

        /// <summary>
        /// Helper function
        /// </summary>
        /// <param name="communityTags"></param>
        /// <returns></returns>
        private string outputCommunityTags(ArrayList communityTags)
        {
            string str = "";
            for (int i = 0; i < communityTags.Count; i++) {
                MSCommunityTag communityTag = (MSCommunityTag)communityTags[i];
                str += "<tag ";
                if (communityTag.Strength != -1) {
                    str += " strength=\"" + communityTag.Strength + "\"";
                }
                str += ">" + makeXmlSafe(communityTag.Name) + "</tag>";
            }
            return str;
        }

        /// <summary>
        /// Makes no checks on whether str is valid ISO-8859-1, just the minimal work
        /// to make strings safey for inclusion in XML stream.
        /// </summary>
        /// <param name="str"></param>
        /// <returns>String made safe for use in XML</returns>
        private string makeXmlSafe(string str)
        {
            // "&" is replaced first; if it came later, the "&" inside the entities added for "<"
            // and ">" would be escaped a second time.
            string xmlStr = str.Replace("&", "&amp;");
            xmlStr = xmlStr.Replace(">", "&gt;");
            // Quotes are not escaped, so the result is only valid as element text and must not be
            // used in attribute values.
            xmlStr = xmlStr.Replace("<", "&lt;");
            return xmlStr;
        }
        #endregion

        /// <summary>
        /// Compare Two Playlists
        /// Currently compares Name, msId, and ContentURI, 
        /// if all three are the same returns True
        /// </summary>
        /// <param name="item">Playlist to compare with this one</param>
        /// <returns>result of comparison</returns>
        public override bool Equals(MSBase item)
        {
            if (item == null)
                return false;

            if (!(item is MSPlaylist))
                return false;

            // Equality depends fully on the base comparison once the type matches.
            if (base.Equals(item))
                return true;

            return false;
        }

        /// <summary>
        /// Create XSPF output stream for this song, include playlists, annotations and tags. 
        /// </summary>
        /// <returns>XSPF output stream containing all available information about this playlist (playlist)</returns>
        public string toString()
        {
            return toXSPF();
        }

        /// <summary>
        /// Create XSPF output stream for this song, include playlist, description and tags 
        /// </summary>
        /// <returns>XSPF output stream containing all available information about this playlist (playlist)</returns>
        public string toXSPF()
        {
            // Full paths are the default; pass false to write only file names.
            return toXSPF(true);
        }

        /// <summary>
        /// Create XSPF output stream for this file, including playlist, annotations and tags
        /// </summary>
        /// <param name="useFullPaths">whether output should use Basenames or Full Paths</param>
        /// <returns>XSPF output stream containing all available information about this playlist (playlist)</returns>
        public string toXSPF(bool useFullPaths)
        {
            string str = "";
            // The header declares UTF-8, but the result is a .NET string, so whoever writes it out
            // must encode it as UTF-8 to match.
            str += "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
            str += "<playlist xmlns=\"http://xspf.org/ns/0/\" version=\"0\">";

            //Should be made safe by function
            str += "<title>" + makeXmlSafe(this.Name) + "</title>";
            
            //Should be made safe by function
            str += "<creator>" + makeXmlSafe(this.Creator) + "</creator>";

            //Should be made safe by function
            str += "<annotation>" + makeXmlSafe(this.Annotation) + "</annotation>";

            // Not escaped because it is MSCode, not user input
            str += "<date>" + Date.ToString("s") + Date.ToString("zzz") + "</date>";

            // The private fields are passed rather than the properties; a null list is handled by
            // outputTags, which writes an empty element.
            str += outputTags(this.personalTags, this.communityTags);

            // Tags come before the track list, and the reader accepts that order.
            str += outputTrackList(useFullPaths);

            str += "</playlist>";

            return str;
        }
    }
}
