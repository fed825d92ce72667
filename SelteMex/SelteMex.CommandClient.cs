/*
 * Callback signatures for asynchronous commands. Each one receives the CommandStatus of the
 * command, and all but the first also receive its result, such as a playlist, a track, a user, a
 * string, or an ArrayList of tracks, users, lists or tags.
 */
using System;
using System.Collections;
using WelriRia;

namespace SelteMex
{
	// delegates for asynchronous processing
	public delegate void CommandClient(CommandStatus status);
	public delegate void CommandClientMSPlaylist(CommandStatus status, MSPlaylist playlist);
	public delegate void CommandClientMSTrack(CommandStatus status, MSTrack track);
	public delegate void CommandClientMSTrackList(CommandStatus status, ArrayList tracks);
	/// <summary>
	/// Passes a long track ID alongside the track list, so the callback has both together.
	/// </summary>
	public delegate void CommandClientMSTrackListAndTrackID(CommandStatus status, ArrayList tracks, long inputTrackID);
	public delegate void CommandClientMSUser(CommandStatus status, MSUser user);
	public delegate void CommandClientMSUserList(CommandStatus status, ArrayList users);
	public delegate void CommandClientMSPlayedTrack(CommandStatus status, MSPlayedTrack track);
	public delegate void CommandClientMSTrackListList(CommandStatus status, ArrayList lists);
	public delegate void CommandClientMSCommunityTagList(CommandStatus status, ArrayList tags);
	public delegate void CommandClientMSPersonalTagList(CommandStatus status, ArrayList tags);
	public delegate void CommandClientString(CommandStatus status, String str);
}
