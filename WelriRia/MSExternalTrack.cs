/*
 * Stores a flattened snapshot of a track, its album and its artist (id, names and URIs) as one row
 * of the msl_externaltrack table keyed by pk_externaltrack. An instance is filled from explicit
 * values, from an MSTrack or from a DataRow, and the overrides extend the base insert, update,
 * equality and overlay logic with the eight track fields. Get looks the row up by trackMsId when
 * one is set, and Overlay fills blank fields from the stored copy.
 */
using System;
using System.Data;

using SQLiteNET;

namespace WelriRia {
    public class MSExternalTrack : MSItem {


        /// <summary>
        /// -1 marks no track id for isBlank and Get.
        /// </summary>
        private long trackMsId = -1;
        public long TrackMsId { get { return trackMsId; } set { trackMsId = value; } }

        private string trackName = string.Empty;
        public string TrackName { get { return trackName; } set { trackName = value; } }

        private string trackURI = string.Empty;
        public string TrackURI { get { return trackURI; } set { trackURI = value; } }

        private string trackClipURI = string.Empty;
        public string TrackClipURI { get { return trackClipURI; } set { trackClipURI = value; } }

        private string albumName = string.Empty;
        public string AlbumName { get { return albumName; } set { albumName = value; } }

        private string albumURI = string.Empty;
        public string AlbumURI { get { return albumURI; } set { albumURI = value; } }

        private string artistName = string.Empty;
        public string ArtistName { get { return artistName; } set { artistName = value; } }

        private string artistURI = string.Empty;
        public string ArtistURI { get { return artistURI; } set { artistURI = value; } }

        // constructor for lazy loading of database
        public MSExternalTrack(bool useDataBase) : base(null, null) { UseDataBase = useDataBase; }

        /// <summary>
        /// Uses the static table and key names declared at the end of the class.
        /// </summary>
        public MSExternalTrack() : base(tableName, primaryKeyName) {
        }

        public MSExternalTrack(long trackMsId, string trackName, string trackURI, string trackClipURI, 
            string albumName, string albumURI, string artistName, string artistURI,
            string custom1, string custom2, string custom3) 
        : base(tableName, primaryKeyName, custom1, custom2, custom3) {
            TrackMsId    = trackMsId;
            TrackName    = trackName;
            TrackURI     = trackURI;
            TrackClipURI = trackClipURI;
            AlbumName    = albumName;
            AlbumURI     = albumURI;
            ArtistName   = artistName;
            ArtistURI    = artistURI;
        }

        
        public MSExternalTrack(DataRow row) : base(tableName, primaryKeyName) {
            BuildFromDataRow(row);
        }

        /// <summary>
        /// A null track leaves every field at its default; a non-null track must have non-null
        /// Album and Artist, which are dereferenced.
        /// </summary>
        public MSExternalTrack(MSTrack t) : base(tableName, primaryKeyName) {
            if(t != null) {
                TrackMsId    = t.MsId;
			    TrackName    = t.Name;
			    TrackURI     = t.ContentURI;
			    TrackClipURI = t.ClipURI;
			    AlbumName    = t.Album.Name;
			    AlbumURI     = t.Album.ContentURI;
			    ArtistName   = t.Artist.Name;
			    ArtistURI    = t.Artist.ContentURI;
            }       
        }

        public override bool Equals(MSItem item) {
            if (item == null) return false;
            // Checking the type before the cast makes other item types return false instead of
            // throwing.
            if (!(item is MSExternalTrack))return false;
            if (!base.Equals(item)) return false;
            MSExternalTrack tr = (MSExternalTrack)item;
            // All eight fields must match, with names and URIs compared case-sensitively by
            // string.Equals.
            if(TrackMsId == tr.TrackMsId &&
               TrackName.Equals(tr.TrackName) &&
               TrackURI.Equals(tr.TrackURI) &&
               TrackClipURI.Equals(tr.TrackClipURI) &&
               AlbumName.Equals(tr.AlbumName) &&
               AlbumURI.Equals(tr.AlbumURI) &&
               ArtistName.Equals(tr.ArtistName) &&
               ArtistURI.Equals(tr.ArtistURI) ) return true;
            return false;
        }

        public override void Overlay(MSItem currentDbItem) {
            base.Overlay(currentDbItem);
            // Throws InvalidCastException if the stored item is of another type; otherwise each
            // empty field, or an id of -1, takes the stored value and set fields are kept.
            MSExternalTrack current = (MSExternalTrack)currentDbItem;
            if (TrackMsId == -1)  TrackMsId    = current.TrackMsId;
            if (!MSItem.hasContent(TrackName))  TrackName    = current.TrackName;
            if (!MSItem.hasContent(TrackURI))   TrackURI     = current.TrackURI;
            if (!MSItem.hasContent(TrackClipURI)) TrackClipURI = current.TrackClipURI;
            if (!MSItem.hasContent(AlbumName))  AlbumName    = current.AlbumName;
            if (!MSItem.hasContent(AlbumURI))   AlbumURI     = current.AlbumURI;
            if (!MSItem.hasContent(ArtistName)) ArtistName   = current.ArtistName;
            if (!MSItem.hasContent(ArtistURI))  ArtistURI    = current.ArtistURI;
        }

        public override string GenerateInsertColumnList() {
            // Artist columns come before album columns here, and GenerateInsertValueList must
            // append values in exactly this order.
            string column = base.GenerateInsertColumnList() 
                        + ",trackMsId,trackName,trackURI,trackClipURI,artistName,artistURI,albumName,albumURI"; 
            return column;
        }

        public override string GenerateInsertValueList() {
            // The id goes in unquoted, so -1 is stored as -1, and each text value passes through
            // CleanDBString before being wrapped in quotes.
            string newValue = base.GenerateInsertValueList()
                        + ","
                        + TrackMsId
                        +",'" + MSItem.CleanDBString(TrackName) 
                        + "','" + MSItem.CleanDBString(TrackURI) 
                        + "','" + MSItem.CleanDBString(TrackClipURI) 
                        + "','" + MSItem.CleanDBString(ArtistName) 
                        + "','" + MSItem.CleanDBString(ArtistURI) 
                        + "','" + MSItem.CleanDBString(AlbumName) 
                        + "','" + MSItem.CleanDBString(AlbumURI) 
                        + "'";
            return newValue;
        }

        public override string GenerateUpdateValueList() {
            // Sets every track column on each update, so a blank field here overwrites the stored
            // value unless Overlay has filled it first.
            string newValue = base.GenerateUpdateValueList()
                        + ",trackMsId=" + TrackMsId
                        + ",trackName='" + MSItem.CleanDBString(TrackName) 
                        + "',trackURI='" + MSItem.CleanDBString(TrackURI) 
                        + "',trackClipURI='" + MSItem.CleanDBString(TrackClipURI) 
                        + "',artistName='" + MSItem.CleanDBString(ArtistName) 
                        + "',artistURI='" + MSItem.CleanDBString(ArtistURI) 
                        + "',albumName='" + MSItem.CleanDBString(AlbumName)
                        + "',albumURI='" + MSItem.CleanDBString(AlbumURI) + "'"; 
            return newValue;
        }

        public override void BuildFromDataRow(DataRow row) {
            base.BuildFromDataRow(row);
            // Convert.ToInt64 throws on a DBNull trackMsId, so that column must hold a value; the
            // text columns are read through NullSafeGetString instead.
            TrackMsId    = Convert.ToInt64(row["trackMsId"]);
            TrackName    = MSItem.NullSafeGetString(row["trackName"]);
            TrackURI     = MSItem.NullSafeGetString(row["trackURI"]);
            TrackClipURI = MSItem.NullSafeGetString(row["trackClipURI"]);
            ArtistName   = MSItem.NullSafeGetString(row["artistName"]);
            ArtistURI    = MSItem.NullSafeGetString(row["artistURI"]);
            AlbumName    = MSItem.NullSafeGetString(row["albumName"]);
            AlbumURI     = MSItem.NullSafeGetString(row["albumURI"]);            
        }

        public override MSItem CloneForDbLookup() {
            // The new instance carries only what base.CloneForDbLookup copies; its own track
            // fields stay at their defaults, so TrackMsId is -1.
            MSExternalTrack t = new MSExternalTrack();
            base.CloneForDbLookup(t);
            return t;
        }

        public override bool isBlank() {
            // Blank means the base is blank and no track id is set; the names and URIs are not
            // checked.
            return base.isBlank() && TrackMsId == -1;
        }

        public override DataBaseStatus Get(DataBase db) {
            MSLogger.debug("Entering MSExternalTrack.Get for table [" + TableName + "]");
            string sql = "";
            // With an id of 7 the filter is "trackMsId=7"; with -1 an empty conditional is passed
            // and the lookup rests on the base alone.
            if (TrackMsId != -1) {
                sql = "trackMsId=" + TrackMsId;
            }
            DataBaseStatus status = base.Get(db, sql);
            MSLogger.debug("Leaving MSExternalTrack.Get for table [" + TableName + "]");
            return status;
        }

        /// <summary>
        /// Static initializers run before any constructor, so the constructors that pass these
        /// names to the base see their values.
        /// </summary>
        private static string tableName = "msl_externaltrack";
        private static string primaryKeyName = "pk_externaltrack";


    }
}
