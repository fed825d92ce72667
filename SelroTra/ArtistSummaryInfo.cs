/*
 * Turns a library query row into an artist description holding the parsed artist_ms_id and
 * artist_name; the album and track constructors build on it.
 */
using System;

using System.Data;

using SQLiteNET;
using WelriRia;

namespace SelroTra
{
	/// <summary>Describes an artist as held in the local library.</summary>
	public class ArtistSummaryInfo
	{
		public long ArtistId
		{
			get{return m_ArtistId;}
			set{m_ArtistId = value;}
		}

		public string ArtistName
		{
			get{return m_ArtistName;}
			set{m_ArtistName = value;}
		}

		public ArtistSummaryInfo()
		{}

		/**
		 * Row based constructor
		 */
		public ArtistSummaryInfo(DataRow row)
		{
			string aid = Info.NullSafeGetString(row["artist_ms_id"]);
			// Missing id text becomes -1; non-numeric text makes Int64.Parse throw.
			ArtistId = (aid.Length == 0)?-1:Int64.Parse(aid);
			ArtistName = (string)row["artist_name"];
		}

		private long m_ArtistId = Info.NULL_ID;
		private string m_ArtistName = null;

	}
}
