using System;

using System.Data;
using System.Threading;
using System.Text.RegularExpressions;

using SQLiteNET;
using WelriRia;

namespace SelroTra
{
    /// <summary>Describes a media object which has meta-data associated with it.</summary>
    public abstract class Info
    {

	/// <summary>
	/// Matches every character outside ASCII letters and digits, so accented letters are stripped
	/// as well.
	/// </summary>
	static private Regex objAlphaNumericPattern = new Regex("[^a-zA-Z0-9]");

	public const int NULL_ID = -1;
	public const string SQL_Q_GETLIBRARYINFO =
	    "select * from MSL_LIBRARYINFO";

	static private object persistLockObj = new object();

	/// <summary>The primaryKey for the info in the db.</summary>
	public long PrimaryKey
	{
	    get{return m_PrimaryKey;}
	    set{m_PrimaryKey = value;}
	}

	public long Created
	    {
		get{return m_Created;}
		set{m_Created = value;}
	    }

	public long Updated
	    {
		get{return m_Updated;}
		set{m_Updated = value;}
	    }

	public string Custom1
	{
	    get{return m_Custom1;}
	    set{m_Custom1 = CleanDBString(value);}
	}

	public string Custom2
	{
	    get{return m_Custom2;}
	    set{m_Custom2 = CleanDBString(value);}
	}

	public string Custom3
	{
	    get{return m_Custom3;}
	    set{m_Custom3 = CleanDBString(value);}
	}
	
	private long m_PrimaryKey = NULL_ID;
	private long m_Created = NULL_ID;
	private long m_Updated = NULL_ID;
	private string m_Custom1 = null;
	private string m_Custom2 = null;
	private string m_Custom3 = null;

	public Info()
	{
	}
	
	public Info(string custom1, string custom2, string custom3)
	{
	    Custom1 = custom1;
	    Custom2 = custom2;
	    Custom3 = custom3;
	}

	public Info(DataRow row)
	{
	    // Created and updated are stored as text and must be non-null numeric strings; a NULL or
	    // empty value throws here.
	    Created = Int64.Parse((string)row["created"]);
	    Updated = Int64.Parse((string)row["updated"]);
	    Custom1 = NullSafeGetString(row["custom1"]);
	    Custom2 = NullSafeGetString(row["custom2"]);
	    Custom3 = NullSafeGetString(row["custom3"]);
	}

	/** Get the number of milliseconds since the unix epoch.
	 *
	 * @returns the number of milliseconds between the current time and
	 * the unix epoch.
	 */
	static public long GetMillisSinceEpoch()
	{
            // This uses UTC now against a 1970 DateTime of unspecified kind, which is treated as
            // midnight, so the result is Unix-epoch milliseconds.
            return (long)Math.Round(DateTime.UtcNow.Subtract((new DateTime(1970, 1, 1))).TotalMilliseconds);

	}
	
	/**
	 * DataRow -> String conversion routine to account for null values.
	 * @returns the converted object as a String (or empty string if the object is NULL)
	 */
	static public string NullSafeGetString(object obj)
	{
	    // DBNull is how ADO.NET rows represent SQL NULL, so both it and a plain null become the
	    // empty string.
	    if (obj == null || obj is DBNull)
		return "";
	    else
		return (string)obj;
	}

	/**
	 * DataRow Boolean field conversino.
	 */
	static public bool ParseBooleanIntegerString(object obj)
	{
	    // Only the exact text "0" is false; "1", "", or any other text is true, and a null or
	    // DBNull argument makes the cast throw.
	    if (((string)obj).Equals("0"))
		return false;
	    else
		return true;
	}

	/**
	 * Generate a comparison key for the passed in String by lower-casing
	 * it and removing all non alphanumeric characters.
	 *
	 * @param toBeHashed String value to be encoded
	 * @returns key string
	 */
	static public string GenerateHash(string toBeHashed)
	{
	    string hashedString = toBeHashed;

	    //remove all punctuation
	    hashedString = objAlphaNumericPattern.Replace(hashedString.ToLower(), "");
			
	    return hashedString;
	}
	
	/**
	 * Cleans up the object in preparation for insert into the database
	 * by escaping single quotes.
	 */
	static public string CleanDBString(string toBeCleaned)
	{
	    // Doubling single quotes lets a value sit inside a quoted SQL literal; null becomes the
	    // empty string, so Custom1 to Custom3 are never null once set.
	    if (toBeCleaned != null)
		return toBeCleaned.Replace("'", "''");
	    else
		return "";
	}

	/**
	 * Wrapper method to wrap the creation and then check to make sure
	 * it contains a proper result.<br />
	 *<br />
	 * ASSUMPTION: The selectStatement contains the CURRENT data as
	 * specified by the caller ordered such that the target row is
	 * the first in the result set.
	 *
	 * @param db Database object to operate on.
	 * @param selectStatement Statement that selects the current rows.
	 */
	static public DataRow ExecuteAndGetDataRow(DataBase db, string selectStatement)
	{
	    Select(db, selectStatement);
	    DataTable t = db.DataTable;
	    // Only the first row is returned, so the select must already be ordered with the wanted
	    // row first.
	    if (t.Rows.Count == 0)
		{
		    MSLogger.debug("Failed to locate DataRow");
		    return null;
		}

	    return t.Rows[0];

	}
		
	/**
	 * Safe method to Select from the Database and return the DataTable.
	 * Deals with thread locking and statement execution.<br />
	 *<br />
	 * If Statement was DB locked, thread will sleep and retry.
	 *
	 * @param db Database object to operate on.
	 * @param selectStatement Select Statement to be run.
	 * @returns number of rows effected.
	 */
	static public int Select(DataBase db, string selectStatement)
	{
	    int retVal = 0;
	    bool bRetry = false;

	    do
		{
		    bRetry = false;
		    try
			{
			    retVal = 0;
			    // The retry loop has no limit, so a database that stays busy keeps this thread
			    // waiting here indefinitely.
			    retVal = db.Execute(selectStatement,
						10, 
						999);
			}
		    catch(SQLiteException sle)
			{
			    // Only Busy is retried after a 10 ms pause; any other SQLite error is logged and
			    // rethrown to the caller.
			    bRetry = (sle.ErrorCode == SQLiteErrorCode.Busy);
			    if (bRetry)
				Thread.Sleep(10);
			    else
				{
				    MSLogger.error("Wow!! Hard error in Info.Select for statement[" + selectStatement + "]",
						   sle);
				    throw sle;
				}
			}
		}
	    while (bRetry);
			
	    return retVal;
	}


	/**
	 * Safe method to Insert, Update or Delete the Database object.
	 * Deals with locking and statement execution.<br />
	 *<br />
	 * If Statement was DB locked, thread will sleep and retry.
	 *
	 * @param db Database object to operate on.
	 * @param persistStatement Insert/Update/Delete you know ...
	 * @returns number of rows effected.
	 */
	static public int Persist(DataBase db, string persistStatement)
	{
	    int retVal = 0;
	    bool bRetry = false;

	    // All writers share one static lock, so writes from this process run one at a time, while
	    // Select takes no lock.
	    lock (persistLockObj)
	    {
		do
		    {
			bRetry = false;
			try
			    {
				retVal = 0;
				retVal = db.ExecuteNonQuery(persistStatement,
							    10, 
							    999);
			    }
			catch(SQLiteException sle)
			    {
				bRetry = (sle.ErrorCode == SQLiteErrorCode.Busy);
				if (bRetry)
				    Thread.Sleep(10);
				else
				    {
					MSLogger.error("Wow!! Hard error in Info.Persist for statement[" + persistStatement + "]",
						       sle);
					throw sle;
				    }
			    }
		    }
		while (bRetry);
	    }
	    return retVal;
	}

    }
}
