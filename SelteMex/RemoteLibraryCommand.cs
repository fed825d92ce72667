/*
 * Commands report plays, tags and playlists for the signed-in user to the remote library. Each one
 * keeps its inputs from the constructor. When executed, it passes the product string and
 * credentials held by the shared DataManager to the matching BelleTramunication call, then turns
 * the returned ResponseStatus into the command status. Stopping a play is the one exception: while
 * the app is offline, the play is written to the local SQLite library file instead of being sent.
 */
using System.Collections;

using WelriRia;
using BelleTra;
using SQLiteNET;

namespace SelteMex
{
    /// <summary>
    /// Base for the plain-status commands here, holding the DataManager whose product string, user
    /// name and password each request sends.
    /// </summary>
    public abstract class RemoteLibraryCommand : Command
    {
        protected DataManager myDataMan = null;

        public RemoteLibraryCommand(CommandClient client, DataManager data)
            : base(client)
        {
            myDataMan = data;
        }
    }

    public class RemoteLibraryStartPlay : RemoteLibraryCommand
    {
        MSPlayedTrack track = null;

        public RemoteLibraryStartPlay(CommandClient client, MSPlayedTrack t, DataManager data)
            : base(client, data)
        {
            track = t;
        }

        protected override void Execute()
        {
            // The track goes out together with the DataManager's Visible flag; the returned status
            // is mapped through SetStatus with no further checks.
            ResponseStatus response = BelleTramunication.StartPlay(myDataMan.ProductString,
                myDataMan.UserName, myDataMan.Password, track, myDataMan.Visible);

            SetStatus(response);
        }
    }

    public class RemoteLibraryStopPlay : RemoteLibraryCommand
    {
        MSPlayedTrack track = null;

        public RemoteLibraryStopPlay(CommandClient client, MSPlayedTrack t, DataManager data)
            : base(client, data)
        {
            track = t;
        }

        protected override void Execute()
        {
            // Online decides the path: online sends the stop straight away, offline stores the
            // play in the library file named by the DataManager.
            if (myDataMan.Online == true)
            {
                ResponseStatus response = BelleTramunication.StopPlay(myDataMan.ProductString,
                    myDataMan.UserName, myDataMan.Password, track, myDataMan.Visible);

                SetStatus(response);
            }
            else
            {
            // Persist the play to the sqlite db file
                DataBase db = new DataBase(myDataMan.LibraryFile);

                if (db != null)
                {
                    // The offline record is built from the same track and Visible flag that the
                    // online call would send.
                    MSOfflinePlayed played = new MSOfflinePlayed(track, myDataMan.Visible);
                    played.Persist(db);
                    db.Close();
                }

                // The offline branch always reports success, because the play was stored locally
                // and no request was made that could fail.
                commandStatus = CommandStatus.SUCCESS;
            }

        }
    }

    public class RemoteLibrarySetUserTrackTags : RemoteLibraryCommand
    {
        /// <summary>
        /// Starts at -1 and is replaced by the constructor's id, which is sent as given without any
        /// check.
        /// </summary>
        private long trackID = -1;
        private ArrayList tags = null;

        public RemoteLibrarySetUserTrackTags(CommandClient client, long id, ArrayList myTags, DataManager data)
            : base(client, data)
        {
            trackID = id;
            tags = myTags;
        }

        protected override void Execute()
        {
            // The whole tag list goes out in one call; its contents are not checked or changed
            // here.
            ResponseStatus response = BelleTramunication.SetUserTrackTags(myDataMan.ProductString,
                myDataMan.UserName, myDataMan.Password, trackID, tags);

            SetStatus(response);
        }
    }

    public class RemoteLibrarySetUserPlaylistTags : RemoteLibraryCommand
    {
        private long playlistID = -1;
        private ArrayList tags = null;

        public RemoteLibrarySetUserPlaylistTags(CommandClient client, long id, ArrayList myTags, DataManager data)
            : base(client, data)
        {
            playlistID = id;
            tags = myTags;
        }

        protected override void Execute()
        {
            ResponseStatus response = BelleTramunication.SetUserPlaylistTags(
                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, playlistID, tags);

            SetStatus(response);
        }
    }

    public class RemoteLibraryUploadPlaylist : RemoteLibraryCommand
    {
        MSPlaylist playlist = null;

        public RemoteLibraryUploadPlaylist(CommandClient client, MSPlaylist p, DataManager data)
            : base(client, data)
        {
            playlist = p;
        }

        protected override void Execute()
        {
            // The playlist object is sent as given, with no local lookup of its tracks beforehand.
            ResponseStatus response = BelleTramunication.UploadPlaylist(
                myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, playlist);

            SetStatus(response);
        }
    }
}
