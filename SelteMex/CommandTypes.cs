/*
 * Typed variants of Command. Each subclass passes null to the base constructor, keeps its own
 * typed client delegate, and overrides NotifyClient. When the command's thread finishes, the
 * client receives commandStatus together with the result field that the concrete Execute fills.
 * Since every type here overrides it, the base NotifyClient never runs for them. On failure, the
 * list types that start with an empty ArrayList hand on that empty list, and the others hand on
 * null. CommunityInfoRequestUsers also supplies its own Execute, built on two abstract hooks.
 */
using System.Collections;

using WelriRia;

namespace SelteMex
{
	// Commands with a typed result: each hands its result field to its typed client.

	public abstract class CommandMSPlaylist : Command
	{
		protected MSPlaylist resultPlaylist = null;
		private CommandClientMSPlaylist client;

		/// <summary>
		/// base(null) leaves Command's own client unset, so notification goes only through the
		/// override below.
		/// </summary>
		public CommandMSPlaylist(CommandClientMSPlaylist client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultPlaylist); }
	}

	public abstract class CommandMSTrack : Command
	{
		protected MSTrack resultTrack = null;
		private CommandClientMSTrack client;

		public CommandMSTrack(CommandClientMSTrack client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultTrack); }
	}

	public abstract class CommandMSPlayedTrack : Command
	{
		protected MSPlayedTrack resultTrack = null;
		private CommandClientMSPlayedTrack client;

		public CommandMSPlayedTrack(CommandClientMSPlayedTrack client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultTrack); }
	}

	/// <summary>
	/// The list starts empty, so a failed request still hands the client a list to add from.
	/// </summary>
	public abstract class CommandMSTrackList : Command
	{
		protected ArrayList resultArrayList = new ArrayList();
		private CommandClientMSTrackList client;

		public CommandMSTrackList(CommandClientMSTrackList client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultArrayList); }
	}

	public abstract class CommandMSTrackListAndTrackID : Command
	{
		protected ArrayList resultArrayList = new ArrayList();
		/// <summary>
		/// Passed back unchanged alongside the list, and stays -1 when the concrete command never
		/// sets it.
		/// </summary>
		protected long inputTrackID = -1;
		private CommandClientMSTrackListAndTrackID client;

		public CommandMSTrackListAndTrackID(CommandClientMSTrackListAndTrackID client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultArrayList, inputTrackID); }
	}

	public abstract class CommandMSTrackListList : Command
	{
		/// <summary>
		/// Null until Execute assigns it, unlike the two list types above, so a client must check
		/// for null before reading it.
		/// </summary>
		protected ArrayList resultArrayList = null;
		private CommandClientMSTrackListList client;

		public CommandMSTrackListList(CommandClientMSTrackListList client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultArrayList); }
	}

	/// <summary>
	/// The list stays null unless the request succeeds; the tag cloud reads null as a failure.
	/// </summary>
	public abstract class CommandMSCommunityTagList : Command
	{
		protected ArrayList resultArrayList = null;
		private CommandClientMSCommunityTagList client;

		public CommandMSCommunityTagList(CommandClientMSCommunityTagList client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultArrayList); }
	}

	public abstract class CommandString : Command
	{
		protected string resultString = null;
		private CommandClientString client;

		public CommandString(CommandClientString client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultString); }
	}

	public abstract class CommandMSUser : Command
	{
		protected MSUser resultUser = null;
		private CommandClientMSUser client;

		public CommandMSUser(CommandClientMSUser client) : base(null) { this.client = client; }

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultUser); }
	}

	/// <summary>
	/// Fetches a list of related users and marks each with the kind of relation the subclass
	/// names. A null list (the request failed) is handed on as null.
	/// </summary>
	public abstract class CommunityInfoRequestUsers : Command
	{
		protected DataManager myDataMan = null;
		private ArrayList resultArrayList = null;
		private CommandClientMSUserList client;

		public CommunityInfoRequestUsers(CommandClientMSUserList client, DataManager data) : base(null)
		{
			this.client = client;
			myDataMan = data;
		}

		/// <summary>
		/// Called on the command's thread; a null return is treated as a failed request.
		/// </summary>
		protected abstract ArrayList GetUserList();

		protected abstract MSUser.UserType GetUserType();

		protected override void Execute()
		{
			ArrayList users = GetUserList();
			// Every user gets the type from GetUserType, and commandStatus turns SUCCESS only when
			// a list came back. An empty list therefore still counts as success, while a null one
			// leaves the FAILURE set in Command and a null result.
			if (users != null)
			{
				foreach (MSUser user in users)
				{
					user.Type = GetUserType();
				}
				resultArrayList = users;
				commandStatus = CommandStatus.SUCCESS;
			}
		}

		protected override void NotifyClient() { if (client != null) client(commandStatus, resultArrayList); }
	}
}
