using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;

using System.Data;
using System.Collections;
using System.Reflection;

using SQLiteNET;

namespace WelriRia
{
	public abstract class MSItem
	{
		public const int NULL_ID = -1;
		static private Regex objAlphaNumericPattern = new Regex("[^a-zA-Z0-9]");

		// Held by every write, and through a transaction of several writes, so that no writer waits
		// on the database for a transaction while holding it.
		protected static object persistLockObj = new object();
		
		public const string TEST_MODE_VALUE = "MS_TEST_DATA";
		
		public static string DataBaseFilePath = "";
		
		// Data Item: Use Test Mode?
		// ----------------
		// Adds a flag to the Custom3 field in the Item's db table
		// to allow simpler Test Item maintenance/cleanup.
		private bool testMode = false;
		public bool TestMode
		{
			get { return testMode; }
			set { testMode = value; }
		}
		
		// Data Item: Primary Key
		// ----------------
		private long primaryKey = NULL_ID;
		public long PrimaryKey
		{
			get { return primaryKey; }
			set { primaryKey = value; }
		}

		// Data Item: Date created
		// ----------------
		private long created = NULL_ID;
		public long Created
		{
			get { return created; }
			set { created = value; }
		}

		// Data Item: Date updated
		// ----------------
		private long updated = NULL_ID;
		public long Updated
		{
			get { return updated; }
			set { updated = value; }
		}

		// Data Item: Custom string 1
		// ----------------
		private string custom1 = string.Empty;
		public string Custom1
		{
			get { return custom1; }
			set { custom1 = CleanDBString(value); }
		}
		
		// Data Item: Custom string 2
		// ----------------
		private string custom2 = string.Empty;
		public string Custom2
		{
			get { return custom2; }
			set { custom2 = CleanDBString(value); }
		}

		// Data Item: Custom string 3
		// ----------------
		private string custom3 = string.Empty;
		public string Custom3
		{
			get { return custom3; }
			set { custom3 = CleanDBString(value); }
		}

		// Data Item: Use DataBase for persistance of data?
		// ----------------
		private bool useDataBase = true;
		public bool UseDataBase
		{
			get { return useDataBase; }
			set { useDataBase = value; }
		}

		// Data Item: DataBase Table Name
		// ----------------
		private string tableName = "CHANGE_ME";
		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		// Data Item: DataBase Primary Key Name
		// ----------------
		private string primaryKeyName = "CHANGE_ME";
		public string PrimaryKeyName
		{
			get { return primaryKeyName; }
			set { primaryKeyName = value; }
		}

		public MSItem(string tableName, string primaryKeyName)
 		{
			TableName = tableName;
			PrimaryKeyName = primaryKeyName;
		}
		
		public MSItem(string tableName, string primaryKeyName, string custom1, string custom2, string custom3) : this(tableName, primaryKeyName)
		{
			Custom1 = custom1;
			Custom2 = custom2;
			Custom3 = custom3;
		}

		public MSItem(MSItem obj) 
		{
			if (obj != null)
			{
				this.created = obj.created;
				this.custom1 = obj.custom1;
				this.custom2 = obj.custom2;
				this.custom3 = obj.custom3;
				this.primaryKey = obj.primaryKey;
				this.primaryKeyName = obj.primaryKeyName;
				this.tableName = obj.tableName;
				this.testMode = obj.testMode;
				this.updated = obj.updated;
				this.useDataBase= obj.useDataBase;
			}
		}

		// ==========================
		// Generic Utility Functions
		// ==========================

		//////////////
		// Time related stuff
		//////////////
		// Orphan generation
		public const long ORPHAN_THRESHOLD= 1000000000L;
		public const long STALE_PERIOD = 604800000L;
		public static long getStaleThreshold()
		{
			return GetMillisSinceEpoch() - STALE_PERIOD;
		}

		//////////////
		// MS Data Item validation
		//////////////
		public static bool hasContent(string str)
		{
			return (str != null && str.Length > 0);
		}
		
		public static bool isOrphanMsId(long msId) 
		{
			if (msId >= ORPHAN_THRESHOLD) 
			{
				return true;
			}
			else 
			{
				return false;
			}
		}
		
		//////////////
		// Task Item Utilities
		//////////////
		public static long GetMillisSinceEpoch()
		{
			DateTime d = DateTime.UtcNow;
			DateTime baseTime = new DateTime(1970,1,1,0,0,0);
			return (long)System.Math.Round((d - baseTime).TotalMilliseconds);
		}
		
		//////////////
		// String Obj Utility - due to data base possibility
		//////////////
		public static string NullSafeGetString(object obj)
		{
			if (obj == null || obj is System.DBNull)
			{
				return "";
			}
			return (string)obj;
		}

		//////////////
		// Bool Parsing String Obj
		//////////////
		public static bool ParseBooleanIntegerString(object obj)
		{
			// Check if string is 0
			if (((string)obj).Equals("0"))
			{
				// Equals false
				return false;
			}
			return true;
		}

		//////////////
		// Clean string for hash
		//////////////
		public static string GenerateHash(string toBeHashed)
		{
			string str = toBeHashed;
			
			// Remove bad characters
			str = objAlphaNumericPattern.Replace(str.ToLower(), "");

			return str;
		}

		//////////////
		// Clean string for DB Persistance
		//////////////
		public static string CleanDBString(string toBeCleaned)
		{
			if (toBeCleaned != null) 
			{
				return toBeCleaned.Replace("'", "''");
			}
			return "";
		}

		//////////////
		// Data Base Interaction Utility Functions
		//////////////
		public static DataRow ExecuteAndGetDataRow(DataBase db, string selectStatement)
		{
			MSItem.Select(db, selectStatement);
			
			DataTable table = db.DataTable;
			
			if (table.Rows.Count == 0)
			{
				MSLogger.debug("Failed to locate DataRow");
				return null;
			}
			
			return table.Rows[0];
		}
		
		// Advanced Select to account for database locks
		public static int Select(DataBase db, string selectStatement)
		{
			int result = 0;
			bool busy;

			do
			{
				busy = false;
				try
				{
					result = db.Execute(selectStatement, 10, 999);
				}
				catch (SQLiteException sqlEx)
				{
					if (sqlEx.ErrorCode == SQLiteErrorCode.Busy)
					{
						busy = true;
						Thread.Sleep(10);
					}
					else
					{
						MSLogger.error("Wow!! Hard error in MSItem.Select for statement[" + selectStatement + "]", sqlEx);
						throw (sqlEx);
					}
				}
			} while (busy);

			return result;
		}

		// Advanced Persist to account for database locks
		// Also serializes writes with a lock.
		public static int Persist(DataBase db, string persistStatement)
		{
			int result = 0;
			bool busy;

			lock (persistLockObj)
			{
				do
				{
					busy = false;
					try
					{
						result = db.ExecuteNonQuery(persistStatement, 10, 999);
					}
					catch (SQLiteException sqlEx)
					{
						if (sqlEx.ErrorCode == SQLiteErrorCode.Busy)
						{
							busy = true;
							Thread.Sleep(10);
						}
						else
						{
							MSLogger.error("Wow!! Hard error in MSItem.Persist for statement[" + persistStatement + "]", sqlEx);
							throw (sqlEx);
						}
					}
				} while (busy);
			}
			return result;
		}

		// Advanced Drop to account for database locks
		public static void Drop(DataBase db, string dropStatement)
		{
			try
			{
				Persist(db, dropStatement);
			}
			catch (SQLiteException sqlEx)
			{
				MSLogger.debug("Exception returned in MSItem.Drop", sqlEx);
			}
		}

		// =======================
		// Data Base Interactions
		// =======================
		public abstract MSItem CloneForDbLookup();
		public abstract DataBaseStatus Get(DataBase db);

		public virtual bool Equals(MSItem item)
		{
			if (item == null)
			{
				return false;
			}
		
			if (this.PrimaryKey == item.PrimaryKey &&
				this.Updated == item.Updated)
			{
				return true;
			}
			return false;
		}
		
		//////////////
		// Generic as per Object Relational Mapping
		//////////////
		// Map db object to current 
		public virtual void Overlay(MSItem currentDbItem)
		{
			this.Created = currentDbItem.Created;
			if (PrimaryKey == NULL_ID)
			{
				this.PrimaryKey = currentDbItem.PrimaryKey;
			}
			if (this.Updated < currentDbItem.Updated)
			{
				this.Updated = currentDbItem.Updated;
			}

			if (!(hasContent(this.Custom1)))
			{
				this.custom1 = currentDbItem.custom1;
			}
			if (!(hasContent(this.Custom2)))
			{
				this.custom2 = currentDbItem.custom2;
			}
			if (!(hasContent(this.Custom3)))
			{
				this.custom3 = currentDbItem.custom3;
			}
		}
		
		//////////////
		// Generic Database Persistance
		//////////////
		public virtual string GenerateInsertColumnList()
		{
			string str = PrimaryKeyName + ",created,updated,custom1,custom2,custom3";
			return str;
		}
		
		public virtual string GenerateInsertValueList()
		{
			string str = "null,"
			+ Created
			+ ","
			+ this.Updated
			+ ",'"
			+ this.Custom1
			+ "','"
			+ this.Custom2
			+ "','"
			+ this.Custom3
			+ "'";
			
			return str;
		}
		
		public virtual string GenerateUpdateValueList()
		{
			string str = "updated="
			+ this.Updated
			+ ",custom1='"
			+ this.Custom1
			+ "',custom2='"
			+ this.Custom2
			+ "',custom3='"
			+ this.Custom3
			+ "'";
			return str;
		}
		
		//////////////
		// Clone/Build Methods
		//////////////
		public virtual void CloneForDbLookup(MSItem item)
		{
			item.PrimaryKey = this.PrimaryKey;
		}
		
		public virtual void BuildFromDataRow(System.Data.DataRow row)
		{
			this.PrimaryKey = Convert.ToInt64(row[PrimaryKeyName]);
			this.Created = Convert.ToInt64(row["created"]);
			this.Updated = Convert.ToInt64(row["updated"]);

			this.Custom1 = NullSafeGetString(row["custom1"]);
			this.Custom2 = NullSafeGetString(row["custom2"]);
			this.Custom3 = NullSafeGetString(row["custom3"]);
		}
		
		//////////////
		// Generic Data Base Get
		//////////////
		public virtual DataBaseStatus Get(DataBase db, string conditional)
		{
			MSLogger.debug("Entering MSItem.Get for table [" + TableName + "]");
			
			DataBaseStatus retVal = DataBaseStatus.NOTFOUND;
			
			// Get by pk as possible
			if (this.PrimaryKey != NULL_ID)
			{
				conditional = PrimaryKeyName + "=" + this.PrimaryKey;
			}
			
			// Validate we have an acceptable conditional
			if (!(hasContent(conditional)))
			{
				return retVal;
			}
			
			// Build the select string
			string selectStr = "select * from " + this.TableName + " where " + conditional;
			
			// Execute the select
			DataRow row = ExecuteAndGetDataRow(db, selectStr);
			
			// Ensure valid response
			if (row != null)
			{
				// Build Object
				BuildFromDataRow(row);
				
				// Set the return as well
				retVal = DataBaseStatus.SUCCESS;
			}
			MSLogger.debug("Leaving MSItem.Get for table [" + TableName + "]");
			return retVal;
		}
		
		public virtual void GetTargetFromDatabase(MSItem itemToBeUpdated, ref long keyIndicatorField)
		{
			if (this.UseDataBase && itemToBeUpdated.PrimaryKey == NULL_ID)  // Need to validate against PK as well, so we don't get to much data to be updated.
			{
				//Get the data base interface
				DataBase db = null;

				try
				{
					// If the PK is no where to be found
					if (keyIndicatorField == NULL_ID)
					{
						// First we have to look in the event that we already have an item of this type in the db
						MSItem itemToBeUpdatedClone = this.CloneForDbLookup();
							
						// Instantiate the DB
						db = new DataBase(MSItem.DataBaseFilePath);

						// Try to get the stored copy
						if (itemToBeUpdatedClone.Get(db) == DataBaseStatus.SUCCESS)
						{
							// Overlay the updated stuff
							this.Overlay(itemToBeUpdatedClone);
						}
					}
				
					// Based on whether or not there's a key available, generate the statement.
					if (keyIndicatorField != NULL_ID)
					{		
						if (db == null)
						{
							// Instantiate the DB
							db = new DataBase(MSItem.DataBaseFilePath);
						}
									
						// Fix it and grab the pk
						itemToBeUpdated.PrimaryKey = keyIndicatorField;
						itemToBeUpdated.Get(db);
					}
				}
				finally
				{
					if (db != null)
					{
						db.Close();
					}
				}
			}
		}
		
		// Generic Persist
		public virtual void Persist(DataBase db)
		{
			MSLogger.debug("Entering MSDataItem.Persist for table [" + TableName + "]");
			
			// Only persist valid data ids
			if (this.isBlank())
			{
				MSLogger.debug("This object is 'blank', so we're skipping the persist");
				return;
			}
			
			string persistString = null;
			bool insertOperation = false;
			
			// If this is in test mode, then mark it in Custom3
			if (TestMode)
			{
				Custom3 = TEST_MODE_VALUE;
			}
			
			// Clone the object for lookup
			MSItem clonedItem = this.CloneForDbLookup();
			if (clonedItem.Get(db).Equals(DataBaseStatus.SUCCESS))
			{
				// Found a record on the db
				// Overlay Item's values since we're going to be persisting the local object
				this.Overlay(clonedItem);
				
				// Don't bomb out, just return if theres no change
				if (clonedItem.Equals(this))
				{
					return;
				}
				MSLogger.debug("Updating existing Item with PK [" + clonedItem.PrimaryKey + "] for table [" + this.TableName + "]");
				
				// Set the updated time
				this.Updated = MSItem.GetMillisSinceEpoch();

				// Do a generic update to persist
				persistString = "update " + TableName + " set "
				+ this.GenerateUpdateValueList()
				+ " where " + PrimaryKeyName + "=" + this.PrimaryKey;
			}
			else // Did not find one
			{
				MSLogger.debug("Inserting new MSDataItem for table [" + this.TableName + "]");
				insertOperation = true;
				
				// Save the time
				long now = MSItem.GetMillisSinceEpoch();
				this.Created = now;
				this.Updated = now;
				
				// Do a generic insert
				persistString = "insert into " + TableName
				+ " ("
				+ this.GenerateInsertColumnList()
				+ ") values ("
				+ this.GenerateInsertValueList()
				+ ")";
			}
			
			// Add/Update to the db
			int res;
			try
			{
				res = MSItem.Persist(db, persistString);
			}
			catch (SQLiteException ex)
			{
				MSLogger.error("Unable to persist MSDataItem object for table [" + this.TableName + "]!", ex);
				throw ex;
			}
			

			if (insertOperation)
			{
				this.PrimaryKey = res;
			}
			MSLogger.debug("Leaving MSDataItem.Persist for table [" + TableName + "]");
			return;
		}

		public virtual void Delete(DataBase db)
		{
			if (PrimaryKey == NULL_ID)
			{
				return;
			}

			string dropStr = "delete from " + this.TableName + " where " + this.PrimaryKeyName + "=" + this.PrimaryKey;
			
			MSItem.Persist(db, dropStr);
			
			return;
		}

		// Generic GetAll
		public virtual ArrayList GetAll(DataBase db, string conditional)
		{
			MSLogger.debug("Entering GetAll for table [" + TableName + "]");
			ArrayList listVal = null;
			
			// Get the constructor
			Type type= this.GetType();
			ConstructorInfo cInfo = type.GetConstructor(new Type[0]);
			
			// Create the selection
			string selectStr = "select * from " + this.TableName;
			
			//  Drop the availability conditional on
			if (hasContent(conditional))
			{
				selectStr = selectStr + " where " + conditional;
			}
			
			MSItem.Select(db, selectStr);
			
			// Create the array list
			listVal = new ArrayList(db.DataTable.Rows.Count);
			foreach (DataRow row in db.DataTable.Rows)
			{
				// Build item and append
				MSItem item = (MSItem)cInfo.Invoke(new object[0]);
				item.BuildFromDataRow(row);
				listVal.Add(item);
			}
			
			MSLogger.debug("Leaving GetAll for table [" + TableName + "] with result size [" + listVal.Count + "]");
			return listVal;
		}
		
		public virtual bool isBlank()
		{
			if (PrimaryKey == NULL_ID)
			{
				return true;
			}
			return false;
		}
	}
}
