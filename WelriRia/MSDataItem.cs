/*
 * Adds an id, name, hash, content URI and on-server flag to a database-backed library item and
 * maps them onto the ms_id, name, hash and on_server columns. Each override runs the base version
 * first and then handles these fields, so the insert column list and value list grow in the same
 * order. Get narrows a lookup by ms_id when one is set, otherwise by name, and Overlay fills blank
 * fields from the stored row. The static PersistFlags writes only the valid and on_server flags
 * for a batch of items inside one transaction.
 */
using System;
using System.Collections;
using System.Data;

using SQLiteNET;

namespace WelriRia {
    public abstract class MSDataItem : MSLibraryItem {

        /// <summary>
        /// -1 marks no id: insert and update write null for it, Get skips the ms_id filter and
        /// isBlank treats it as unset.
        /// </summary>
        private long   msId       = -1;
        private string name       = string.Empty;
        private string hash       = string.Empty;
        private string contentURI = string.Empty;
        private bool   onServer   = false;
        public long    MsId { get { return msId;       } set { msId       = value; } }
        public string  Name { get { return name;       } set { name       = value; } }
        /// <summary>
        /// The setter stores MSItem.GenerateHash of the value, not the value itself, so Hash = Name
        /// keeps the hash in step with the name.
        /// </summary>
        public string  Hash { get { return hash;       } set { hash       = MSItem.GenerateHash(value); } }
        public string  ContentURI { get { return contentURI; } set { contentURI = MSItem.CleanDBString(value); } }
        public bool    OnServer { get { return onServer;   } set { onServer   = value; } }
        
        public MSDataItem(string tableName, string primaryKeyName) 
        : base(tableName, primaryKeyName) { }

        public MSDataItem(long msId, string name, string contentURI, bool valid, 
                          bool onServer, string tableName, string primaryKeyName,
                          string custom1, string custom2, string custom3)
        : base(valid, tableName, primaryKeyName, custom1, custom2, custom3) {
            MsId       = msId;
            Name       = name;
            Hash       = name;
		    ContentURI = contentURI;
        }

        public MSDataItem(MSDataItem obj) 
        : base(obj) { 
            // Copies the fields directly, bypassing the setters, so Hash and ContentURI are taken
            // as stored; a null obj leaves the defaults.
            if(obj != null) {
                contentURI = obj.contentURI;
                hash       = obj.hash;
                msId       = obj.msId;
                name       = obj.name;
                onServer   = obj.onServer;
            }
        }

        //Note that contentURI is not regarded as a localURI, 
        //but as usually derived from msId.
        public override bool Equals(MSItem item) {
            if (item == null) return false;
            if (!base.Equals(item)) return false;
            if (!(item is MSDataItem)) MSLogger.error("MSDataItem.Equals requires that a MSItem can be cast to MSDataItem");
            MSDataItem t = (MSDataItem)item;
            // Identity here is MsId, Name and ContentURI; Hash and OnServer are not compared.
            if (MsId == t.MsId &&
                Name.Equals(t.Name) &&
                ContentURI.Equals(t.ContentURI)) return true;
            return false;
        }

        public override void Overlay(MSItem currentDbItem) {
            base.Overlay(currentDbItem);
            // Throws InvalidCastException if the stored item is not an MSDataItem; otherwise a
            // field is taken from it only when this item's own value is blank, e.g. MsId -1
            // becomes the stored id while a set name is kept.
            MSDataItem current = (MSDataItem)currentDbItem;
            if (MsId == -1 )            MsId       = current.MsId;
            if (!MSItem.hasContent(Name)) {
                Name       = current.Name;
                Hash       = Name;
            }
            if (!onServer)              onServer   = current.OnServer;
            if(!MSItem.hasContent(ContentURI))  ContentURI = current.ContentURI;
        }

        public override DataBaseStatus Get(DataBase db) {
            return Get(db, "");
        }

        //The datarow will be filled in the parent item at this point.
        public override DataBaseStatus Get(DataBase db, string conditional) {
            MSLogger.debug("Entering MSDataItem.Get for table [" + TableName + "]");
            // MsId wins over Name: with MsId 42 and conditional "valid=1" the result is "valid=1
            // AND ms_id=42", and the name is ignored.
            if (MsId != -1) {
                conditional = (MSItem.hasContent(conditional) ? (conditional + " AND ") : "") + "ms_id=" + MsId;
            }
            else if (MSItem.hasContent(Name)) {
                // Used only when there is no id; the name is cleaned before being placed in quotes
                // ahead of any caller condition.
                conditional = "name='" + MSItem.CleanDBString(Name) + "'" + 
                              (MSItem.hasContent(conditional) ? ("AND " + conditional) : "");
            }
            DataBaseStatus status = base.Get(db, conditional);
            MSLogger.debug("Leaving MSDataItem.Get for table [" + TableName + "]");
            return status;
        }
        
        public override string ToString() {
            return Name;
        }

        public override string GenerateInsertColumnList() {
            string column = base.GenerateInsertColumnList() + ",ms_id,name,hash, on_server ";
            return column;
        }

        public override string GenerateInsertValueList() {
            // An id of -1 becomes SQL null, and OnServer is written as 0 or 1 through
            // Convert.ToInt16.
            string newValue = base.GenerateInsertValueList() 
                        + "," 
                        + (MsId == -1 ? "null" : "" + MsId) 
                        + ",'" 
                        + MSItem.CleanDBString(Name) 
                        + "','" 
                        + MSItem.CleanDBString(Hash) 
                        + "'," 
                        + Convert.ToInt16(OnServer);
            return newValue;
        }

        public override string GenerateUpdateValueList() {
            string newValue = base.GenerateUpdateValueList() + ",ms_id="
                        + (MsId == -1 ? "null" : "" + MsId) 
                        + ",name='" 
                        + MSItem.CleanDBString(Name) 
                        + "',hash='" 
                        + MSItem.CleanDBString(Hash)
                        + "',on_server=" 
                        + Convert.ToInt16(OnServer);
            return newValue;
        }

        public override void CloneForDbLookup(MSItem item) {
            // Copies the identifying fields onto the supplied item, which must be an MSDataItem,
            // before the base copies its own.
            MSDataItem s  = (MSDataItem)item;
            s.MsId        = MsId;
            s.Name        = Name;
            s.Hash        = Hash;
            base.CloneForDbLookup(s);
        }

        public override void PersistFlags(DataBase db) {
            // Updates only the valid and on_server columns of the row whose primary key matches
            // this item's, leaving the other columns as stored.
            string sql =  "update " + TableName + 
                          " set valid=" + Convert.ToInt16(Valid) + 
                          ",on_server=" + Convert.ToInt16(OnServer) +
                          " where " + PrimaryKeyName + "=" + PrimaryKey;
            MSItem.Persist(db, sql);
        }

        public override void BuildFromDataRow(DataRow row) {
            base.BuildFromDataRow(row);
            string msIdStr = MSItem.NullSafeGetString(row["ms_id"]);
            // A null or empty ms_id reads back as -1, the same no-id marker that insert writes as
            // null.
            MsId = (msIdStr.Length == 0 ? -1 : Convert.ToInt64(msIdStr));
            Name = (string)row["name"];
            Hash = (string)row["hash"];
            OnServer = MSItem.ParseBooleanIntegerString(row["on_server"]);
        }

        public override bool isBlank() {
            // An item counts as blank only if the base is blank and both id and name are unset.
            return base.isBlank() && MsId == -1 && !MSItem.hasContent(Name);
        }

        public static void PersistFlags(DataBase db, ArrayList dataItems) {
            // Holding persistLockObj lets only one thread at a time run a batch; every list entry
            // must be an MSDataItem or the foreach cast throws, and an empty list still issues
            // both statements.
            lock (persistLockObj) {
                MSItem.Persist(db, "BEGIN TRANSACTION");
                foreach(MSDataItem item in dataItems) {
                    item.PersistFlags(db);
                }
                MSItem.Persist(db, "END TRANSACTION");
            }
        }
    }
}
