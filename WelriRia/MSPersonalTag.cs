using System;
using System.Data;
using SQLiteNET;

namespace WelriRia {
	/// <summary>
	/// The MSPersonalTag class provides an object level abstraction for strandsplayer's local tag tables. It is an extension
	/// of the MSLibraryItem class and allows for SQLite persistence. It is similar to the MSTag class, but targeted for the local 
	/// database instead of the remote server.
	/// </summary>
	public class MSPersonalTag : MSLibraryItem {

		#region PRIVATE MEMBERS
		
		// db essentials
		private static String tableName = "msl_l_tag_track_user";
		private static String primaryKeyName = "pk_tag_track_user";
		
		// tag attributes
		private int strength = -1;	// used for weighting, negative numbers are not strong, positive are strong
		/// <summary>
		/// The msId passed to the six-argument constructor is stored here; otherwise this stays -1 unless
		/// set through the property.
		/// </summary>
		private long msId = -1;
		private String name = String.Empty;
		private long track_MsId = (long)-1;
		private String contentURI = String.Empty;
		
		#endregion PRIVATE MEMBERS
		
		#region PUBLIC MEMBERS
		
		/// <summary>
		/// Gets/Sets the strength facet of the tag object.
		/// </summary>
		public int Strength {
			get { return strength; }
			set { strength = value; }
		}

		/// <summary>
		/// Gets/sets the tag id of the tag.
		/// </summary>
		public long MsId {
			get { return msId; }
			set { msId = value; }
		}
		
		/// <summary>
		/// Gets/sets the tag name.
		/// </summary>
		public String Name {
			get { return name; }
			set { name = value; }
		}
		
		/// <summary>
		/// Gets/sets the track pk in local tables.
		/// </summary>
		public long Track_MsId {
			get { return track_MsId; }
			set { track_MsId = value; }
		}
		
		/// <summary>
		/// Gets/Sets the contentURI.
		/// </summary>
		public string ContentURI {
			get { return contentURI; }
			set { contentURI = value; }
		}
		
		#endregion PUBLIC MEMBERS
		
		#region CONSTRUCTORS
		
		/// <summary>
		/// Plain constructor
		/// </summary>
		public MSPersonalTag() : base(tableName, primaryKeyName) {
		}
		
		/// <summary>
		/// Constructor that allows the user to pass in the attributes associated with the tag. Used when the user already
		/// knows the attributes they're going to set (ex - code that is building tags from a result of calling the server).
		/// </summary>
		/// <param name="msId">global id of the tag</param>
		/// <param name="name">name of the tag</param>
		/// <param name="valid">Whether the object is valid or dirty</param>
		/// <param name="custom1">User attribute, note: currently used by SelteMex for small flags</param>
		/// <param name="custom2">User attribute</param>
		/// <param name="custom3">User attribute</param>
		public MSPersonalTag(long msId, String name, Boolean valid, String custom1, String custom2, String custom3) : base(valid, tableName, primaryKeyName, custom1, custom2, custom3) {
			this.msId = msId;
			this.name = name;
		}
		
		/// <summary>
		/// Constructor that allows the user to build a tag object from the result of a db query. Used when the user wants to 
		/// perform select queries to grab and build the tags in the code, instead of using the Tag.Get(Object) method.
		/// </summary>
		/// <param name="row">datarow result of a db select query</param>
		public MSPersonalTag(DataRow row) : base(tableName, primaryKeyName) {
			BuildFromDataRow(row);
		}
		
		#endregion CONSTRUCTORS
		
		#region OVERRIDDEN METHODS
		
		/// <summary>
		/// Overridden equals method which provides a lookup check against the tag name and the track id.
		/// </summary>
		/// <param name="item">The tag object to compare this instance against</param>
		/// <returns>A boolean value representing whether the tags are equal or not</returns>
		public override Boolean Equals(MSItem item) {
			// Equality is by tag name and track id only, after the base check; strength and
			// ContentURI do not count.
			if(item == null) return false;
			if(!(item is MSPersonalTag)) return false;	
			if(!base.Equals(item)) return false;

			MSPersonalTag mspt = (MSPersonalTag)item;
			
			// Throws if name was set to null on this object.
			if(name.Equals(mspt.Name) && track_MsId == mspt.track_MsId) {
				return true;
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Overridden overlay method that checks whether the current object has properly populated data and replaces the property with
		/// the same property in the parameter object, if the property is not already populated.
		/// </summary>
		/// <param name="currentDbItem">The object (of the same type as this object) that will be used to fill all local properties with default values</param>
		public override void Overlay(MSItem currentDbItem) {
			base.Overlay(currentDbItem);
			MSPersonalTag mspt = (MSPersonalTag)currentDbItem;

			// Only name and track id are filled from the stored copy; strength and ContentURI are
			// left as they are.
			if(!hasContent(name)) name = mspt.Name;
			if(track_MsId == -1) track_MsId = mspt.track_MsId;
		}
		
		#region PERSIST METHODS
		
		/// <summary>
		/// Overridden GenerateInsertColumnList method that returns a list of columns that will be inserted in the database.
		/// </summary>
		/// <returns>a string of columns delimited by ',' characters</returns>
		public override String GenerateInsertColumnList() {
			// Two columns added after the base ones; GenerateInsertValueList must append the name
			// then the id in that order.
			String columns = base.GenerateInsertColumnList() + 
				", tag_name" +
				", track_ms_id";

			return columns;
		}
		
		/// <summary>
		/// Overridden GenerateInsertValueList method that returns a list of values associated to the columns returned in the GenerateInsertColumnList method.
		/// Note: all db provided values should be escaped by calling the MSItem.CleanDBString() method.
		/// </summary>
		/// <returns>a string of values delimited by ',' characters</returns>
		public override String GenerateInsertValueList() {
			String insertValueString = 
				base.GenerateInsertValueList() + 
				",'" + CleanDBString(name) + "', " + 
					track_MsId;
			
			return insertValueString;
		}
		
		/// <summary>
		/// Overridden GenerateUpdateValueList method that returns a list of column & value combinations that will be used to update a record.
		/// </summary>
		/// <returns>a list of column & value combinations that will be used to update a record.</returns>
		public override String GenerateUpdateValueList() {
			String columns = base.GenerateUpdateValueList() + 
				", tag_name = '" + CleanDBString(Name) + "'" +
				", track_ms_id=" + track_MsId;

			return columns;
		}
		
		#endregion PERSIST METHODS

		/// <summary>
		/// Overridden CloneForDbLookup method that builds a 'clone' of this object with only the identifying fields of this object so it can be used
		/// for a more generic (key-free) database lookup.
		/// </summary>
		/// <returns>a clone object of this instance built for a database lookup</returns>
		public override MSItem CloneForDbLookup() {
			// The clone holds only name and track id, the same fields Equals and Get use.
			MSPersonalTag mspt = new MSPersonalTag();
			mspt.name = name;
			mspt.track_MsId = track_MsId;

			base.CloneForDbLookup(mspt);
			return mspt;
		}
		
		#region CONVENIENCE METHODS
		
		/// <summary>
		/// Convenience (virtual/overridden) method that builds an object from a DataRow object that was built from a successful select statement.
		/// </summary>
		/// <param name="row">the row of a DataRow object from a returned select statement of a DataBase object</param>
		public override void BuildFromDataRow(DataRow row) {
			base.BuildFromDataRow(row);
			
			// The track id goes through NullSafeGetString before conversion; tag_name has no such
			// guard and a DB null makes the cast throw.
			track_MsId = Convert.ToInt64(NullSafeGetString(row["track_ms_id"]));
			name = (String)row["tag_name"];
		}
		
		/// <summary>
		/// A convenience (virtual/overridden) method that determines if this object has been provided with all necessary data.
		/// </summary>
		/// <returns>a boolean value representing whether this object is blank or not (true means blank, false means not blank).</returns>
		public override Boolean isBlank() {
			// A tag with a name but no track id still counts as blank when the base is blank.
			return base.isBlank() && track_MsId == -1;
		}
		
		#endregion CONVENIENCE METHODS
		
		#endregion OVERRIDDEN METHODS
		
		#region DATABASE ACCESS
		
		#region get/persist
		
		/// overrides the base persist, but has no functional change, as of yet
		public override void Persist(DataBase db) {
			base.Persist(db);
		}
		
		/// <summary>
		/// Gets a MSPersonalTag object from a database, if it exists. The lookup uses the tag name and/or the track id,
		/// whichever of them are set on this object.
		/// </summary>
		/// <param name="db">An SQLiteNET.DataBase Object through which to perform selects, inserts and updates</param>
		/// <returns>the status of the database lookup</returns>
		public override DataBaseStatus Get(DataBase db) {
			MSLogger.debug("Entering MSPersonalTag.Get for table [" + TableName + "]");
			String whereClause = "";
			// Compared against String.Empty, not via hasContent, so a null name adds a "tag_name =
			// ''" condition.
			if(name != String.Empty) whereClause = "tag_name = '" + CleanDBString(name) + "' ";
			// When both are set the clause becomes "track_ms_id=N AND tag_name = '...'"; with
			// neither set it stays empty and the base decides what to match.
			if(track_MsId != -1) whereClause = "track_ms_id=" + track_MsId + (hasContent(whereClause) ? (" AND " + whereClause) : "");

			DataBaseStatus status = base.Get(db, whereClause);
			
			MSLogger.debug("Leaving MSPersonalTag.Get for table [" + TableName + "]");
			return status;
		}
		
		#endregion get/persist
		#endregion DATABASE ACCESS
	}
}
