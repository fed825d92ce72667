/*
 * Defines plain data holders: a rule that pairs a Condition and RuleType with an id and name, and
 * track, album and artist records made of public id and name fields.
 */
namespace SelteMex
{
	#region Rule

	public class Rule
	{
		private Condition condition = Condition.Invalid;
		private RuleType ruleType = RuleType.InvalidRule;
		private long id = -1;
		private string name = string.Empty;

		/// <summary>
		/// Every property below reads and writes its field directly, with no checks, so nulls or
		/// negative ids pass through unchanged.
		/// </summary>
		public Rule(Condition condition, RuleType ruleType, long id, string name)
		{
			this.condition = condition;
			this.ruleType = ruleType;
			this.id = id;
			this.name = name;
		}


		public Condition Condition
		{
			get { return condition; }
			set { condition = value; }
		}


		public RuleType RuleType
		{
			get { return ruleType; }
			set { ruleType = value; }
		}


		public long Id
		{
			get { return id; }
			set { id = value; }
		}


		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}

	#endregion Rule

	#region Data Items That Form The Left Pane's Selection

	public class RuleTrack
	{
		public long trackId = -1;
		public string trackName = string.Empty;
		public long albumId = -1;
		public string albumName = string.Empty;
		public long artistId = -1;
		public string artistName = string.Empty;

		/// <summary>
		/// Leaves every id at -1 and every name empty, so callers can fill the public fields one by
		/// one afterwards.
		/// </summary>
		public RuleTrack()
		{
		}

		/// <summary>
		/// The artist id arrives as an int and widens implicitly into the long field, so an artist
		/// id beyond int range can't be given here.
		/// </summary>
		public RuleTrack(long trackId, string trackName, long albumId, string albumName, int artistId, string artistName)
		{
			this.trackId = trackId;
			this.trackName = trackName;
			this.albumId = albumId;
			this.albumName = albumName;
			this.artistId = artistId;
			this.artistName = artistName;
		}
	}


	public class RuleAlbum
	{
		public long albumId = -1;
		public string albumName = string.Empty;
		public long artistId = -1;
		public string artistName = string.Empty;

		public RuleAlbum()
		{
		}

		/// <summary>
		/// Takes the artist id as an int, as RuleTrack does.
		/// </summary>
		public RuleAlbum(long albumId, string albumName, int artistId, string artistName)
		{
			this.albumId = albumId;
			this.albumName = albumName;
			this.artistId = artistId;
			this.artistName = artistName;
		}
	}

	
	public class RuleArtist
	{
		public long artistId = -1;
		public string artistName = string.Empty;
		public RuleArtist()
		{
		}

		/// <summary>
		/// Takes the id as an int, widened into the long artistId.
		/// </summary>
		public RuleArtist(int id, string name)
		{
			this.artistId = id;
			this.artistName = name;
		}
	}

	#endregion Data Items That Form The Left Pane's Selection
}
