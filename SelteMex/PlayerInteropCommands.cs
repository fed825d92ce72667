/*
 * Two commands move playlists between the media player and the app. One reads the player's current
 * playlist, fills in its tracks through the track service and hands it back as the result. The
 * other looks up the given playlist's tracks by id, collects their file names and asks the player
 * to create a named playlist from them. If the player refuses, it shows a localized error box.
 */
using System.Text;

using WelriRia;

namespace SelteMex
{
    public class PlayerInteropRequestPlaylist : CommandMSPlaylist
    {
        /// <summary>
        /// Null means there is no player: Execute then does nothing and the status is left as it
        /// was.
        /// </summary>
        private PlayerAccess playerInterop = null;
        private TrackService trackService = null;

        public PlayerInteropRequestPlaylist(CommandClientMSPlaylist client, PlayerAccess player, TrackService trackService)
            : base(client)
        {
            playerInterop = player;
            this.trackService = trackService;
        }

        protected override void Execute()
        {
            if (playerInterop != null)
            {
                MSPlaylist playlist = playerInterop.CurrentPlaylist();

                if (playlist != null)
                {
                    // Tracks are resolved in place before the playlist becomes the result, so the
                    // client receives the filled-in tracks rather than the player's bare ones.
                    trackService.ResolveTracks(playlist.Tracks);
                    resultPlaylist = playlist;
                    commandStatus = CommandStatus.SUCCESS;
                }
            }
        }
    }

    public class PlayerInteropImportPlaylist : Command
    {
        private MSPlaylist playlist = null;
        private PlayerAccess playerAccess = null;
        private TrackService trackService = null;
        private DataManager myDataMan = null;

        public PlayerInteropImportPlaylist(CommandClient client, MSPlaylist p, 
            PlayerAccess player, TrackService trackService, DataManager data)
            : base(client)
        {
            playlist = p;
            playerAccess = player;
            this.trackService = trackService;
            myDataMan = data;
        }

        protected override void Execute()
        {
            // The input playlist's tracks are used only for their ids; the file names come from
            // the tracks the lookup returns.
            System.Collections.ArrayList idArray = new System.Collections.ArrayList();
            foreach (MSTrack trk in playlist.Tracks)
            {
                idArray.Add(trk.MsId);
            }

            System.Collections.ArrayList tracks;
            trackService.LookupTracks(idArray, out tracks);

            System.Collections.ArrayList myFileList = new System.Collections.ArrayList();
            foreach (MSTrack trk in tracks)
            {
                // Tracks with an empty file name are skipped, so the new player playlist can hold
                // fewer entries than the input playlist.
                if (trk.File.Name != string.Empty)
                {
                    myFileList.Add(trk.File.Name);
                }
            }

            PlayerResponse response = playerAccess.CreatePlaylist(myFileList, playlist.Name);

            if (response != PlayerResponse.SUCCESS)
            {
                borderlessMessageBox.Show(myDataMan, myDataMan.ResManager.GetString("Create_Playlist_Error_Message",
                    myDataMan.CurrentCulture),
                    myDataMan.ResManager.GetString("Create_Playlist_Error_Title", myDataMan.CurrentCulture),
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                // On failure the status is never set to success, and the user has already been
                // told through the message box.
                return;
            }

            commandStatus = CommandStatus.SUCCESS;
        }
    }
}
