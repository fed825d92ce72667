using System;
using System.Data;

using SQLiteNET;
using WelriRia;

namespace SelroTra
{
    /// <summary>Contains meta information about the library.</summary>
    public class LibraryInfo : Info
    {

	public long MsId
	{
	    get{return m_MsId;}
	    set{m_MsId = value;}
	}

	public int SchemaVersion
	{
	    get{return m_SchemaVersion;}
	    set{m_SchemaVersion = value;}
	}
	
	private long m_MsId = NULL_ID;
	private int m_SchemaVersion = NULL_ID;

	/**
	 * Takes the specified row to base new object on.
	 */
	public LibraryInfo(DataRow row) : base(row)
	{
	    MsId = Int64.Parse((string)row["msId"]);
	    SchemaVersion = Int32.Parse((string)row["schemaVersion"]);
	}

	//==== static methods ====
		
	/**
	 * Safe method to get a LibraryInfo object from the database.
	 *
	 * @param db database Reference
	 * @returns LibraryInfo object for the current state of the data in the db
	 */
	static public LibraryInfo GetLibraryInfo(DataBase db)
	{
	    MSLogger.debug("Entering GetLibraryInfo");
			
	    LibraryInfo li = null;
	    try
		{
		    // A busy database is retried inside Select, so a SQLiteException reaching the catch
		    // below is a hard error.
		    Select(db, SQL_Q_GETLIBRARYINFO);
				
		    // The table must hold exactly one row; this plain Exception is not caught below and
		    // reaches the caller.
		    if (db.DataTable.Rows.Count != 1)
			throw new Exception("Library Info table was empty or contained more than one row!");

		    MSLogger.debug("Retrieved LibraryInfo row");
		    //we know the row count is 1, a-okay
		    li = new LibraryInfo(db.DataTable.Rows[0]);
		}
	    catch(SQLiteException sle)
		{
		    // An SQL error is logged and swallowed, so callers get null instead of an exception.
		    MSLogger.error("Exception received while retrieving Library info! SQL ErrorCode [" +
				   sle.ErrorCode + "]", sle);

		}
			
	    MSLogger.debug("Leaving GetLibraryInfo");

	    return li;
	}
	
	
    }
}
