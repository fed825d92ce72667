/*
 * Builds a track description from one row that must carry artist, album and track columns, since
 * the constructor chain runs artist, then album, then this class.
 */
using System;

using System.Data;

using SQLiteNET;
using WelriRia;

namespace SelroTra
{
	/// <summary>Describes a track as held in the local library.</summary>
	public class TrackSummaryInfo : AlbumSummaryInfo
	{

            public long TrackPrimaryKey
            {
                get { return m_TrackPrimaryKey; }
                set { m_TrackPrimaryKey = value; }
            }

	    public long TrackId
	    {
		get{return m_TrackId;}
		set{m_TrackId = value;}
	    }
	    public string TrackName
	    {
		get{return m_TrackName;}
		set{m_TrackName = value;}
	    }
		
            private long m_TrackPrimaryKey=-1;
	    private long m_TrackId = -1;
	    private string m_TrackName = null;

	    public TrackSummaryInfo()
            {}
		
	    /**
	     * Row based constructor
	     */
	    public TrackSummaryInfo(DataRow row) : base(row)
		{
                    // pk_track has no null handling, so a DBNull value fails the string cast.
                    TrackPrimaryKey = Int64.Parse((string)row["pk_track"]);
		    string trid = Info.NullSafeGetString(row["ms_Id"]);
		    // Empty or null ms_Id yields -1, the same value the field starts with.
		    TrackId = (trid.Length == 0)?-1:Int64.Parse(trid);
		    TrackName = (string)row["name"];
		}

	}
}
