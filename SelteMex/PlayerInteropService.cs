using System.Collections;
using System.Runtime.Remoting;

using WelriRia;

namespace SelteMex
{
    /// <summary>
    /// Class used to interface SelteMex with its player of choice. 
    /// This interop service will announce events (like a track starting to play)
    /// and retrieve all needed info from the player.
    /// </summary>
    public class PlayerInteropService
    {
        //events for the track starting to play, ending, and the player starting to close
        public event OnEnabled OnPlayerEnabled;
        /// <summary>
        /// Each public event is raised only by the matching private handler below, which forwards
        /// the event from the player access object.
        /// </summary>
        public event OnDisabled OnPlayerDisabled;
        public event OnPlay OnPlayerPlayed;
        public event OnPause OnPlayerPaused;
        public event OnStop OnPlayerStopped;
        public event OnResume OnPlayerResumed;
        public event OnExit OnPlayerClosing;
        
        //our interface to the player via the GNAT/RemotePlayer
        private PlayerAccess playerInterop = null;

        /// <summary>
        /// Creates our interop and grabs the settings file... these don't actually do any interop
        /// </summary>
        /// <param name="settings"></param>
        public PlayerInteropService(SelteMexSettings settings, System.Windows.Forms.Form parentForm)
        {
            // The factory may return null; every public method below checks for that before
            // touching the player.
            playerInterop = PlayerInteropFactory.CreatePlayerAccess(settings, parentForm);
        }

        /// <summary>
        /// Starts the Interop service attempting to get access the player and register our event
        /// handlers
        /// </summary>
        public void StartService()
        {
            if (playerInterop != null)
            {
                //player related events
                playerInterop.OnPlayerEnabled += new OnEnabled(this.playerInterop_OnPlayerEnabled);
                playerInterop.OnPlayerDisabled += new OnDisabled(this.playerInterop_OnPlayerDisabled);
                playerInterop.OnPlayerPlayed += new OnPlay(this.playerInterop_OnPlayerPlayed);
                playerInterop.OnPlayerPaused += new OnPause(this.playerInterop_OnPlayerPaused);
                playerInterop.OnPlayerStopped += new OnStop(this.playerInterop_OnPlayerStopped);
                playerInterop.OnPlayerResumed += new OnResume(this.playerInterop_OnPlayerResumed);
                playerInterop.OnPlayerClosing += new OnExit(this.playerInterop_OnPlayerClosing);
            }

            //if there's a song playing, fire the event to that effect.
            MSPlayedTrack ct = CurrentTrack();
            if (ct != null)
            {
                // Playing is raised before paused so listeners see the same order as a live play
                // followed by a pause.
                playerInterop_OnPlayerPlayed(ct);
                if (playerInterop.IsPaused())
                    playerInterop_OnPlayerPaused(ct);
            }
        }


        /// <summary>
        /// Tells the interop service to stop trying to talk to the player and releases our
        /// hold on the player interface.
        /// </summary>
        public void StopService()
        {
            if (playerInterop != null)
            {
                // The current track is forced to stop before access is released, so a stop is
                // still reported for a track in progress.
                playerInterop.ForceTrackStop();
                playerInterop.ReleaseAccess();
            }
        }

        /// <summary>
        /// Call to play the player's 'previous' button
        /// </summary>
        public void PlayerBackButtonClick()
        {
            if (playerInterop != null)
            {
                playerInterop.BackButtonClick();
            }
        }

        /// <summary>
        /// Call to play the player's 'play' button
        /// </summary>
        public void PlayerPlayButtonClick()
        {
            if (playerInterop != null)
            {
                playerInterop.PlayButtonClick();
            }
        }

        /// <summary>
        /// Call to play the player's 'pause' button
        /// </summary>
        public void PlayerPauseButtonClick()
        {
            if (playerInterop != null)
            {
                playerInterop.PauseButtonClick();
            }
        }

        /// <summary>
        /// Call to play the player's 'next/forward/skip' button
        /// </summary>
        public void PlayerSkipButtonClick()
        {
            if (playerInterop != null)
            {
                playerInterop.SkipButtonClick();
            }
        }

        /// <summary>
        /// gets the track that is currently being played by the player (returns NULL if no player)
        /// </summary>
        /// <returns></returns>
        public MSPlayedTrack CurrentTrack()
        {
            if (playerInterop != null)
            {
                return playerInterop.CurrentTrack();
            }

            return null;
        }

        public MSPlaylist CurrentPlaylist()
        {
            if (playerInterop != null)
            {
                return playerInterop.CurrentPlaylist();
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when there is no player, the same value as an empty playlist.
        /// </summary>
        public int CurrentPlaylistSize()
        {
            if (playerInterop != null)
            {
                return playerInterop.CurrentPlaylistSize();
            }

            return 0;
        }

        public Abortable RequestCurrentPlaylist(CommandClientMSPlaylist client, TrackService trackService)
        {
            if (playerInterop != null)
            {
                Command currentPlaylist = new PlayerInteropRequestPlaylist(client, playerInterop, trackService);
                currentPlaylist.Start();
                return currentPlaylist;
            }

            // Callers get null instead of a command when there is no player, so they cannot wait
            // on or abort it.
            return null;
        }

        public Abortable ImportPlaylist(CommandClient client, MSPlaylist playlist, TrackService trackService, DataManager data)
        {
            // Unlike the request above, this always starts the command, and a null player access
            // fails inside Execute rather than here.
            Command importPlaylist = new PlayerInteropImportPlaylist(client, playlist, playerInterop, trackService, data);
            importPlaylist.Start();
            return importPlaylist;
        }

        /// <summary>
        /// returns number of tracks in library... if not interop, will return 0
        /// </summary>
        /// <returns></returns>
        public int GetNumTracksInLibrary()
        {
            if (playerInterop != null)
            {
                return playerInterop.GetNumTracksInLibrary();
            }

            return 0;
        }

        /// <summary>
        /// Adds the files to the currently playing play list. The filenames are
        /// expected to be unique as iTunes/Windows media player see them
        /// </summary>
        /// <param name="fileNames">an array list of path+filename strings</param>
        /// <param name="size">returns size of added playlist, -1 on error</param>
        /// <returns></returns>
        public PlayerResponse AddTracksToCurrentPlaylist(ArrayList fileNames, out int size)
        {
            PlayerResponse response = PlayerResponse.ERROR;
            // Size starts at 0, so it is 0 when there is no player, not the -1 the summary
            // describes.
            size = 0;

            if (playerInterop != null)
            {
                response = playerInterop.AddTracksToCurrentPlaylist(fileNames, out size);
            }

            return response;
        }

        /// <summary>
        /// This method creates and switches to a playlist of the given tracks
        /// </summary>
        /// <param name="fileNames">list of tracks to put in the playlist</param>
        /// <param name="name">name of the new playlist</param>
        /// <returns></returns>
        public PlayerResponse CreatePlaylist(ArrayList fileNames, string name)
        {
            PlayerResponse response = PlayerResponse.ERROR;

            if (playerInterop != null)
            {
                response = playerInterop.CreatePlaylist(fileNames, name);
            }

            return response;
        }

        public PlayerResponse GetCurrentVolume(out int volume)
        {
            // 50 is the volume reported when there is no player; the response is then ERROR, so
            // callers should check it first.
            volume = 50;
            PlayerResponse response = PlayerResponse.ERROR;

            if (playerInterop != null)
            {
                response = playerInterop.GetCurrentVolume(out volume);
            }

            return response;
        }

        //these are our internal event handlers that just call the registered event handler (if there is one)
        //the player uses to announce the events as they happen

        // Player is ready to go
        private void playerInterop_OnPlayerEnabled()
        {
            // Each handler checks for subscribers first, because raising an event with no
            // subscribers would throw NullReferenceException.
            if (OnPlayerEnabled != null)
            {
                OnPlayerEnabled();
            }
        }

        // Player something happened to the player that requires us to disable the tagging UI
        private void playerInterop_OnPlayerDisabled()
        {
            if (OnPlayerDisabled != null)
            {
                OnPlayerDisabled();
            }
        }

        /// <summary>
        /// the player has just started to play a (possibly new) track
        /// </summary>
        /// <param name="t"></param>
        private void playerInterop_OnPlayerPlayed(MSPlayedTrack t)
        {
            if (OnPlayerPlayed != null)
            {
                OnPlayerPlayed(t);
            }
        }

        /// <summary>
        /// the player has just paused the track
        /// </summary>
        /// <param name="t"></param>
        private void playerInterop_OnPlayerPaused(MSPlayedTrack t)
        {
            if (OnPlayerPaused != null)
            {
                OnPlayerPaused(t);
            }
        }

        /// <summary>
        /// the player has just stopped the track
        /// </summary>
        /// <param name="t"></param>
        private void playerInterop_OnPlayerStopped(MSPlayedTrack t)
        {
            if (OnPlayerStopped != null)
            {
                OnPlayerStopped(t);
            }
        }

        /// <summary>
        /// the player has just resumed playing (unpaused) the track
        /// </summary>
        /// <param name="t"></param>
        private void playerInterop_OnPlayerResumed(MSPlayedTrack t)
        {
            if (OnPlayerResumed != null)
            {
                OnPlayerResumed(t);
            }
        }

        /// <summary>
        /// The player is shutting down
        /// </summary>
        private void playerInterop_OnPlayerClosing()
        {
            if (OnPlayerClosing != null)
            {
                OnPlayerClosing();
            }
        }
    }
}
