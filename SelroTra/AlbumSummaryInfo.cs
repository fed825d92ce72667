/*
 * Turns a library query row into an album description, letting the artist constructor read
 * artist_ms_id and artist_name first, then adding album_ms_id and album_name.
 */
using System;

using System.Data;

using SQLiteNET;
using WelriRia;

namespace SelroTra
{
	/// <summary>Describes an album as held in the local library.</summary>
	public class AlbumSummaryInfo : ArtistSummaryInfo
	{
		public long AlbumId
		{
			get{return m_AlbumId;}
			set{m_AlbumId = value;}
		}
		public string AlbumName
		{
			get{return m_AlbumName;}
			set{m_AlbumName = value;}
		}

		public AlbumSummaryInfo()
		{}

		/**
		 * Row based constructor
		 */
		public AlbumSummaryInfo(DataRow row) : base(row)
		{
			string aid = Info.NullSafeGetString(row["album_ms_id"]);
			// A null, DBNull or empty id becomes -1, matching Info.NULL_ID, while "42" gives 42.
			AlbumId = (aid.Length == 0)?-1:Int64.Parse(aid);
			AlbumName = (string)row["album_name"];
		}


		private long m_AlbumId = Info.NULL_ID;
		private string m_AlbumName = null;

	}
}
