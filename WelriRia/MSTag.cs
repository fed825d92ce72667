using System;
using System.Data;

namespace WelriRia
{
    /// <summary>
    /// Encapsulates the selteMex Tag Type, used by the selteMex states
    /// Tags are ordered 
    /// </summary>
    public class MSTag : MSDataItem
    {
        // Database information 
        private static string tableName = "msl_tag";
        /// <summary>
        /// The table and key names are handed to MSLibraryItem by every constructor, and they fix
        /// where tags are stored.
        /// </summary>
        private static string primaryKeyName = "pk_tag";

        /// <summary>
        /// SelteMex strength indicator 
        /// Only used by selteMex implementation to display the
        /// size of tags
        /// </summary>
        private int strength = -1;
        /// <summary>
        /// -1 means no strength, and the playlist writer then leaves out the strength attribute.
        /// </summary>
        public int Strength
        {
            get { return strength; }
            set { strength = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public MSTag()  : base(tableName, primaryKeyName) { }

        /// <summary>
        /// Constructor
        /// </summary>
        public MSTag(long msId, string name, string contentUri, bool valid, string custom1, string custom2, string custom3)
            :base(msId, name, contentUri, valid, false, tableName, primaryKeyName, custom1, custom2, custom3)
        {

        }

        /// <summary>
        /// Constructor: Initialize object from a data row retrieved from database
        /// </summary>
        /// <param name="row"></param>
        public MSTag(DataRow row) : base(tableName, primaryKeyName)
        {
            // The row must follow the layout of the msl_tag table that BuildFromDataRow expects.
            BuildFromDataRow(row);
        }


        /// <summary>
        /// Compare Two Tags
        /// Currently compares Name, msId, and ContentURI, 
        /// if all three are the same returns True
        /// </summary>
        /// <param name="item">MSTag to compare with this one</param>
        /// <returns>result of comparison</returns>
        public override bool Equals(MSItem item)
        {
            if (item == null)
                return false;

            if (!(item is MSTag))
                return false;

            // Two tags are equal only if both are MSTag instances and the base comparison agrees.
            if (base.Equals(item))
                return true;
            return false;
        }

        /// <summary>
        /// Returns a new MSTag that the base fills with the fields it copies for a lookup, so the
        /// lookup does not change this instance.
        /// </summary>
        public override MSItem CloneForDbLookup()
        {
            MSTag newTag = new MSTag();
            base.CloneForDbLookup(newTag);
            return newTag;
        }


        /// <summary>
        /// Get MSTag from data base 
        /// </summary>
        /// <param name="db">DataBase containing tag data</param>
        /// <returns>DataBaseStatus</returns>
        public override DataBaseStatus Get(SQLiteNET.DataBase db)
        {
            // An empty string is passed as the extra lookup argument to the base Get.
            return Get(db, "");
        }

    }
}
