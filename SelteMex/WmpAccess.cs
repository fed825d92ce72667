/*
 * Adapts a Windows Media Player instance to the PlayerAccess contract, reaching it through a
 * hidden remoted player control placed on the host form. The constructor fetches the player
 * object. When it gets one, it records the library playlist's name and subscribes to the
 * play-state, reconnect and switch-to-control events. Play-state changes become play, resume,
 * pause and stop notifications, and the last started track is kept in currentTrack to tell a
 * resume from a new play. Most queries and commands first check that a player object exists, and
 * fall back to a neutral value or PLAYERDISABLED when it does not.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using AxRemotePlayerLib;
using Microsoft.MediaPlayer.Interop;
using SelroTra;
using WelriRia;

namespace SelteMex
{
  public class WMPAccess : PlayerAccess
  {
    private const string WMP_MODE_SHUFFLE = "shuffle";
    /// <summary>
    /// Name of the playlist that holds the whole media collection, captured once in the
    /// constructor. A track whose playlist has this name is classed as played from the library.
    /// </summary>
    private string libraryPlaylistName;
    private AxRemotePlayer remotePlayer;
    private WindowsMediaPlayer WMP;
    /// <summary>
    /// Track last reported through PlayNotify. On the next Playing state its file name is compared
    /// to choose resume over play, and it is cleared on Transitioning.
    /// </summary>
    private MSPlayedTrack currentTrack;

    /// <summary>
    /// The remoted player control lives on the form; the player object is fetched from it as on a
    /// reconnect.
    /// </summary>
    public WMPAccess(SelteMexSettings settings, Form parentForm)
    {
      this.remotePlayer = new AxRemotePlayer();
      this.remotePlayer.Visible = false;
      parentForm.Controls.Add(this.remotePlayer);
      this.WMP_PlayerReconnect();
      // Without a player object no handlers are attached and libraryPlaylistName stays null. The
      // null checks in the public members then keep the adapter inert.
      if (this.WMP == null)
        return;
      this.libraryPlaylistName = this.WMP.mediaCollection.getAll().name;
      this.WMP.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(this.WMP_PlayStateChange);
      this.WMP.PlayerReconnect += new _WMPOCXEvents_PlayerReconnectEventHandler(this.WMP_PlayerReconnect);
      this.WMP.SwitchedToControl += new _WMPOCXEvents_SwitchedToControlEventHandler(this.WMP_SwitchedToControl);
    }

    public override void ReleaseAccess()
    {
    }

    public override MSPlayedTrack CurrentTrack()
    {
      if (this.WMP == null || !this.IsPlayingMusic())
        return null;
      IWMPMedia currentMedia = this.WMP.currentMedia;
      return currentMedia != null ? this.CreateMSTrack(currentMedia, this.WMP.currentPlaylist, this.WMP.settings.getMode("shuffle")) : null;
    }

    public override MSPlaylist CurrentPlaylist()
    {
      return this.WMP != null && this.IsPlayingMusic() ? this.CreateMSPlaylist(this.WMP.currentPlaylist, this.WMP.settings.getMode("shuffle")) : null;
    }

    public override int CurrentPlaylistSize()
    {
      if (this.WMP == null || !this.IsPlayingMusic())
        return 0;
      IWMPPlaylist currentPlaylist = this.WMP.currentPlaylist;
      return currentPlaylist != null ? currentPlaylist.count : 0;
    }

    public override bool IsPlaying()
    {
      return this.WMP != null && this.WMP.playState == WMPPlayState.wmppsPlaying && this.IsPlayingMusic();
    }

    public override bool IsPaused()
    {
      return this.WMP != null && this.WMP.playState == WMPPlayState.wmppsPaused;
    }

    public override void ForceTrackStop()
    {
      if (this.currentTrack == null)
        return;
      this.StopNotify(this.currentTrack);
    }

    public override void BackButtonClick()
    {
      if (this.WMP == null)
        return;
      this.WMP.controls.previous();
    }

    public override void PlayButtonClick()
    {
      if (this.WMP == null)
        return;
      this.WMP.controls.play();
    }

    public override void PauseButtonClick()
    {
      if (this.WMP == null)
        return;
      this.WMP.controls.pause();
    }

    public override void SkipButtonClick()
    {
      if (this.WMP == null)
        return;
      this.WMP.controls.next();
    }

    public override int GetNumTracksInLibrary()
    {
      return this.WMP != null ? this.WMP.mediaCollection.getAll().count : 0;
    }

    public override PlayerResponse AddTracksToCurrentPlaylist(
      ArrayList fileNames,
      out int plistSize)
    {
      plistSize = 0;
      if (this.WMP == null)
        return PlayerResponse.PLAYERDISABLED;
      IWMPPlaylist currentPlaylist = this.WMP.currentPlaylist;
      if (currentPlaylist == null)
      {
        plistSize = 0;
        return PlayerResponse.SUCCESS;
      }
      // The insert position defaults to the end of the list; if the current media is found in the
      // playlist, new items go right after it. Example: with five items and the current one at
      // index 2, index becomes 3, so two files land at 3 and 4 and the old items 3 and 4 move to 5
      // and 6.
      int index = currentPlaylist.count;
      for (int number = 0; number < currentPlaylist.count; ++number)
      {
        if (this.WMP.currentMedia.isIdentical[currentPlaylist[number]])
        {
          index = number + 1;
          break;
        }
      }
      for (int index1 = 0; index1 < fileNames.Count; ++index1)
        currentPlaylist.insertItem(index + index1, this.WMP.newMedia((string) fileNames[index1]));
      plistSize = currentPlaylist.count;
      return PlayerResponse.SUCCESS;
    }

    public override PlayerResponse CreatePlaylist(ArrayList fileNames, string name)
    {
      if (this.WMP == null)
        return PlayerResponse.PLAYERDISABLED;
      IWMPPlaylist playlist = this.WMP.playlistCollection.newPlaylist(name);
      if (playlist == null)
        return PlayerResponse.ERROR;
      foreach (string fileName in fileNames)
        playlist.appendItem(this.WMP.newMedia(fileName));
      return PlayerResponse.SUCCESS;
    }

    public override PlayerResponse GetCurrentVolume(out int volume)
    {
      // The out value is set to 50 before the null check, so callers still get a usable volume
      // when PLAYERDISABLED is returned.
      volume = 50;
      if (this.WMP == null)
        return PlayerResponse.PLAYERDISABLED;
      volume = this.WMP.settings.volume;
      return PlayerResponse.SUCCESS;
    }

    private MSPlayedTrack CreateMSTrack(
      IWMPMedia media,
      IWMPPlaylist playlist,
      bool shuffle)
    {
      if (media == null)
        return null;
      MSPlayedTrack msPlayedTrack = new MSPlayedTrack();
      // The duration in seconds is rounded down, so 215.7 becomes 215.
      msPlayedTrack.Duration = (long) (int) Math.Floor(media.duration);
      SelroTraBuilder.PopulateTrackFromMedia((MSTrack) msPlayedTrack, media);
      msPlayedTrack.Shuffle = shuffle;
      if (playlist != null)
      {
        msPlayedTrack.Playlist = playlist.name;
        if (playlist.name.Equals(this.libraryPlaylistName))
          msPlayedTrack.Source = PlaySource.LIBRARY;
        else
          msPlayedTrack.Source = PlaySource.PLAYLIST;
      }
      else
      {
        msPlayedTrack.Playlist = string.Empty;
        msPlayedTrack.Source = PlaySource.UNKNOWN;
      }
      return msPlayedTrack;
    }

    private MSPlaylist CreateMSPlaylist(IWMPPlaylist p, bool shuffle)
    {
      if (p == null)
        return null;
      MSPlaylist msPlaylist = new MSPlaylist();
      msPlaylist.Name = p.name;
      // An empty list, or one over MSPlaylist.MAX_TRACKS, keeps only its name with Tracks set to
      // null. Otherwise each item is converted with the same shuffle flag.
      if (p.count == 0 || p.count > MSPlaylist.MAX_TRACKS)
      {
        msPlaylist.Tracks = null;
      }
      else
      {
        if (p.count <= 0)
          return msPlaylist;
        for (int number = 0; number < p.count; ++number)
        {
          IWMPMedia media = p[number];
          MSPlayedTrack msPlayedTrack = this.CreateMSTrack(media, p, shuffle);
          msPlaylist.Tracks.Add(msPlayedTrack);
        }
      }
      return msPlaylist;
    }

    private bool IsPlayingMusic()
    {
      // Only media whose MediaType info is "audio" or "radio" counts as music. Video therefore
      // makes CurrentTrack and CurrentPlaylist return null, CurrentPlaylistSize return zero, and
      // IsPlaying return false.
      return this.WMP != null && this.WMP.currentMedia != null && (this.WMP.currentMedia.getItemInfo("MediaType").Equals("audio") || this.WMP.currentMedia.getItemInfo("MediaType").Equals("radio"));
    }

    private void WMP_PlayStateChange(int state)
    {
      // The track is built before the switch from whatever media is current, so pause and stop
      // notifications carry that media, which may be null.
      MSPlayedTrack Track = this.CreateMSTrack(this.WMP.currentMedia, this.WMP.currentPlaylist, this.WMP.settings.getMode("shuffle"));
      switch ((WMPPlayState) state)
      {
        case WMPPlayState.wmppsPlaying:
          if (!this.IsPlayingMusic())
            break;
          // Playing the same file as the remembered track is reported as a resume of the
          // remembered object, not as a new play.
          if (this.currentTrack != null && Track != null && ((MSTrack) this.currentTrack).File.Name.Equals(((MSTrack) Track).File.Name))
          {
            this.ResumeNotify(this.currentTrack);
            break;
          }
          this.currentTrack = Track;
          this.PlayNotify(Track);
          break;
        case WMPPlayState.wmppsPaused:
          this.PauseNotify(Track);
          break;
        // Here Transitioning, not Stopped, is what ends the remembered track, so the next Playing
        // state of music reports a new play.
        case WMPPlayState.wmppsTransitioning:
          this.currentTrack = null;
          this.StopNotify(Track);
          break;
      }
    }

    private void WMP_PlayerReconnect()
    {
      // Called from the constructor and again on the player's reconnect event. If the control
      // yields no player object, WMP becomes null and the member checks turn commands into no-ops.
      this.WMP = this.remotePlayer.GetPlayerObject() as WindowsMediaPlayer;
    }

    private void WMP_SwitchedToControl()
    {
      this.ExitNotify();
    }
  }
}
