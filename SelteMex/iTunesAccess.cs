/*
 * Adapts the iTunes COM application object to the PlayerAccess contract. The constructor creates
 * the application object and subscribes to COM enable/disable, play, stop and quit-prompt events,
 * which become enabled, disabled, play, resume, pause, stop and exit notifications. Every query
 * and command wraps its COM calls, so a COMException or InvalidComObjectException raises the
 * disabled notification and yields null, zero, false, PLAYERDISABLED or nothing instead of
 * propagating. Tracks and playlists are copied field by field into MSPlayedTrack and MSPlaylist,
 * and currentTrack keeps the last started track to tell a resume from a new play.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using iTunesLib;
using WelriRia;

namespace SelteMex
{
  public class ITunesAccess : PlayerAccess
  {
    private iTunesApp iTunes;
    /// <summary>
    /// Last track reported through PlayNotify. The play handler compares its file name with the
    /// incoming track, and the stop handler clears it when playback really stops rather than
    /// pauses.
    /// </summary>
    private MSPlayedTrack currentTrack;
    private string musicStoreName;

    public ITunesAccess(SelteMexSettings settings)
    {
      this.iTunes = new iTunesAppClass();
      // Tracks played from the iTunes Store come in a playlist of the store's name.
      this.musicStoreName = "iTunes Store";
      this.iTunes.OnCOMCallsEnabledEvent += new _IiTunesEvents_OnCOMCallsEnabledEventEventHandler(this.iTunes_OnCOMCallsEnabledEvent);
      this.iTunes.OnCOMCallsDisabledEvent += new _IiTunesEvents_OnCOMCallsDisabledEventEventHandler(this.iTunes_OnCOMCallsDisabledEvent);
      this.iTunes.OnPlayerPlayEvent += new _IiTunesEvents_OnPlayerPlayEventEventHandler(this.iTunes_OnPlayerPlayEvent);
      this.iTunes.OnPlayerStopEvent += new _IiTunesEvents_OnPlayerStopEventEventHandler(this.iTunes_OnPlayerStopEvent);
      this.iTunes.OnAboutToPromptUserToQuitEvent += new _IiTunesEvents_OnAboutToPromptUserToQuitEventEventHandler(this.iTunes_OnAboutToPromptUserToQuitEvent);
    }

    ~ITunesAccess()
    {
      // Both the finalizer and ReleaseAccess hand the COM reference back through
      // Marshal.ReleaseComObject, which lowers the runtime wrapper's reference count.
      if (this.iTunes == null || !Marshal.IsComObject(this.iTunes))
        return;
      Marshal.ReleaseComObject(this.iTunes);
    }

    public override void ReleaseAccess()
    {
      if (this.iTunes == null || !Marshal.IsComObject(this.iTunes))
        return;
      Marshal.ReleaseComObject(this.iTunes);
    }

    public override MSPlayedTrack CurrentTrack()
    {
      try
      {
        // A video or other non-music current item yields null, just like an idle player.
        if (this.iTunes == null || !this.IsPlayingMusic())
          return null;
        IITTrack currentTrack = this.iTunes.CurrentTrack;
        if (currentTrack != null)
          return this.CreateMSTrack(currentTrack);
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return null;
    }

    public override MSPlaylist CurrentPlaylist()
    {
      try
      {
        if (this.iTunes == null)
          return null;
        IITTrack currentTrack = this.iTunes.CurrentTrack;
        if (currentTrack == null)
          return null;
        return this.IsPlayingMusic() ? this.CreateMSPlaylist(currentTrack.Playlist) : null;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return null;
    }

    public override int CurrentPlaylistSize()
    {
      try
      {
        if (this.iTunes == null)
          return 0;
        IITTrack currentTrack = this.iTunes.CurrentTrack;
        // Each link of the chain is checked, so a missing track, a non-music item, a missing
        // playlist or a missing track collection all give zero.
        if (currentTrack == null || !this.IsPlayingMusic() || currentTrack.Playlist == null || currentTrack.Playlist.Tracks == null)
          return 0;
        return currentTrack.Playlist.Tracks.Count;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return 0;
    }

    public override bool IsPlaying()
    {
      try
      {
        return this.iTunes != null && this.iTunes.PlayerState == ITPlayerState.ITPlayerStatePlaying && this.IsPlayingMusic();
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return false;
    }

    public override bool IsPaused()
    {
      try
      {
        // The code treats a stopped player that still has a current track as paused, so a stopped
        // player with no track is not paused.
        if (this.iTunes != null && this.iTunes.PlayerState == ITPlayerState.ITPlayerStateStopped && this.iTunes.CurrentTrack != null)
          return true;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return false;
    }

    public override void ForceTrackStop()
    {
      try
      {
        // The stop is reported for a track rebuilt from the player's present state, and
        // currentTrack is left unchanged.
        MSPlayedTrack currentTrack = this.CurrentTrack();
        if (currentTrack == null)
          return;
        this.StopNotify(currentTrack);
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
    }

    public override void BackButtonClick()
    {
      try
      {
        if (this.iTunes == null)
          return;
        this.iTunes.BackTrack();
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
    }

    public override void PlayButtonClick()
    {
      try
      {
        // PlayPause toggles, so it is sent only when the player is stopped; a click while playing
        // leaves playback running rather than pausing it.
        if (this.iTunes == null || this.iTunes.PlayerState != ITPlayerState.ITPlayerStateStopped)
          return;
        this.iTunes.PlayPause();
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
    }

    public override void PauseButtonClick()
    {
      try
      {
        // The same toggle guard in reverse: PlayPause is sent only while playing, so a pause click
        // on a stopped player does nothing.
        if (this.iTunes == null || this.iTunes.PlayerState != ITPlayerState.ITPlayerStatePlaying)
          return;
        this.iTunes.PlayPause();
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
    }

    public override void SkipButtonClick()
    {
      try
      {
        if (this.iTunes == null)
          return;
        this.iTunes.NextTrack();
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
    }

    public override int GetNumTracksInLibrary()
    {
      try
      {
        return this.iTunes != null ? this.iTunes.LibraryPlaylist.Tracks.Count : 0;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
      }
      return 0;
    }

    public override PlayerResponse AddTracksToCurrentPlaylist(
      ArrayList fileNames,
      out int plistSize)
    {
      plistSize = 0;
      try
      {
        // Files can be added only to a user playlist, so the current track's playlist must exist
        // and be of the user kind before the cast. Otherwise nothing is added and ERROR is
        // returned with a size of zero.
        if (this.iTunes != null && this.iTunes.CurrentTrack != null && (this.iTunes.CurrentTrack.Playlist != null && this.iTunes.CurrentTrack.Playlist.Kind == ITPlaylistKind.ITPlaylistKindUser))
        {
          IITUserPlaylist currentTrack = (IITUserPlaylist) this.iTunes.CurrentTrack.Playlist;
          foreach (string fileName in fileNames)
            currentTrack.AddFile(fileName);
          // The reported size is the playlist's total after the additions, not the number of files
          // added.
          plistSize = currentTrack.Tracks.Count;
          return PlayerResponse.SUCCESS;
        }
        plistSize = 0;
        return PlayerResponse.ERROR;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
    }

    public override PlayerResponse CreatePlaylist(ArrayList fileNames, string name)
    {
      try
      {
        if (this.iTunes != null)
        {
          IITPlaylist playlist = this.iTunes.CreatePlaylist(name);
          // Files are added only when the new playlist reports the user kind; any other kind, or a
          // missing application object, gives ERROR.
          if (playlist.Kind == ITPlaylistKind.ITPlaylistKindUser)
          {
            IITUserPlaylist iitUserPlaylist = (IITUserPlaylist) playlist;
            foreach (string fileName in fileNames)
              iitUserPlaylist.AddFile(fileName);
            return PlayerResponse.SUCCESS;
          }
        }
        return PlayerResponse.ERROR;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
    }

    public override PlayerResponse GetCurrentVolume(out int volume)
    {
      volume = 50;
      try
      {
        // A missing application object gives ERROR here, while COM failures give PLAYERDISABLED.
        // In both cases volume keeps the default of 50.
        if (this.iTunes == null)
          return PlayerResponse.ERROR;
        volume = this.iTunes.SoundVolume;
        return PlayerResponse.SUCCESS;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
        return PlayerResponse.PLAYERDISABLED;
      }
    }

    private MSPlayedTrack CreateMSTrack(IITTrack t)
    {
      if (t == null)
        return null;
      MSPlayedTrack msPlayedTrack = new MSPlayedTrack();
      // Name and LocalName of the track, artist and album are each set from the same value, with
      // null turned into an empty string.
      msPlayedTrack.Name = msPlayedTrack.LocalName = t.Name != null ? t.Name : string.Empty;
      msPlayedTrack.Artist.Name = msPlayedTrack.Artist.LocalName = t.Artist != null ? t.Artist : string.Empty;
      msPlayedTrack.Album.Name = msPlayedTrack.Album.LocalName = t.Album != null ? t.Album : string.Empty;
      msPlayedTrack.PlayCount = t.PlayedCount;
      msPlayedTrack.LastPlayed = t.PlayedDate;
      msPlayedTrack.Duration = (long) t.Duration;
      if (t.Playlist != null)
      {
        msPlayedTrack.Playlist = t.Playlist.Name != null ? t.Playlist.Name : string.Empty;
        msPlayedTrack.Shuffle = t.Playlist.Shuffle;
        // Source is decided in this order: shared-library tracks first, then a playlist named like
        // the library playlist, then one named like the store, and otherwise an ordinary playlist.
        // Example: a shared-library track inside a playlist called "iTunes Store" is still
        // SHAREDLIB.
        if (t.Kind == ITTrackKind.ITTrackKindSharedLibrary)
          msPlayedTrack.Source = PlaySource.SHAREDLIB;
        else if (t.Playlist.Name.Equals(this.iTunes.LibraryPlaylist.Name))
          msPlayedTrack.Source = PlaySource.LIBRARY;
        else if (t.Playlist.Name.Equals(this.musicStoreName))
          msPlayedTrack.Source = PlaySource.MUSICSTORE;
        else
          msPlayedTrack.Source = PlaySource.PLAYLIST;
      }
      else
      {
        msPlayedTrack.Playlist = string.Empty;
        msPlayedTrack.Shuffle = false;
        msPlayedTrack.Source = PlaySource.UNKNOWN;
      }
      // Only file tracks have a location, so File.Name is set just for them. Other kinds keep
      // whatever File.Name the new MSPlayedTrack starts with.
      if (t.Kind == ITTrackKind.ITTrackKindFile)
      {
        msPlayedTrack.File.Name = ((IITFileOrCDTrack) t).Location;
        if (msPlayedTrack.File.Name == null)
          msPlayedTrack.File.Name = string.Empty;
      }
      msPlayedTrack.File.Kind = t.KindAsString != null ? t.KindAsString : string.Empty;
      msPlayedTrack.File.Size = (long) t.Size;
      msPlayedTrack.Composer = t.Composer != null ? t.Composer : string.Empty;
      msPlayedTrack.Rating = t.Rating;
      msPlayedTrack.TrackNumber = t.TrackNumber;
      msPlayedTrack.Year = t.Year;
      msPlayedTrack.Album.DiscNumber = t.DiscNumber;
      msPlayedTrack.Album.DiscCount = t.DiscCount;
      msPlayedTrack.Album.TrackCount = t.TrackCount;
      msPlayedTrack.Album.Compilation = t.Compilation;
      // The track year is copied to both the track and its album.
      msPlayedTrack.Album.Year = t.Year;
      msPlayedTrack.Genre.Name = t.Genre != null ? t.Genre : string.Empty;
      return msPlayedTrack;
    }

    private MSPlaylist CreateMSPlaylist(IITPlaylist p)
    {
      if (p == null)
        return null;
      MSPlaylist msPlaylist = new MSPlaylist();
      msPlaylist.Name = p.Name;
      if (p.Name == null)
        msPlaylist.Name = string.Empty;
      IITTrackCollection tracks = p.Tracks;
      // A missing collection, or one over MSPlaylist.MAX_TRACKS, sets PlaylistTooBig with Tracks
      // null. An empty collection leaves only the name.
      if (tracks == null || tracks.Count > MSPlaylist.MAX_TRACKS)
      {
        msPlaylist.Tracks = null;
        msPlaylist.PlaylistTooBig = true;
      }
      else if (tracks.Count > 0)
      {
        foreach (IITTrack track in tracks)
        {
          MSPlayedTrack msPlayedTrack = this.CreateMSTrack(track);
          msPlaylist.Tracks.Add(msPlayedTrack);
        }
      }
      return msPlaylist;
    }

    private bool IsPlayingMusic()
    {
      try
      {
        if (this.iTunes != null)
        {
          IITTrack currentTrack = this.iTunes.CurrentTrack;
          if (currentTrack != null)
          {
            // Only file tracks are screened; tracks of any other kind count as music.
            if (currentTrack.Kind == ITTrackKind.ITTrackKindFile)
            {
              string extension = ((IITFileOrCDTrack) currentTrack).Location;
              // When the file has no location, the kind description is searched for "MPEG-4" or
              // "QuickTime" instead, and either one marks the item as not music.
              if (extension != null)
              {
                if (extension.LastIndexOf('.') >= 0)
                {
                  // The extension runs from the last dot, so a location ending in "clip.mov" gives
                  // ".mov" and is rejected. A location with no dot is accepted.
                  string str = extension.Substring(extension.LastIndexOf('.'));
                  if (str.Equals(".m4v") || str.Equals(".mp4") || str.Equals(".mov"))
                    return false;
                }
              }
              else if (currentTrack.KindAsString != null && (currentTrack.KindAsString.IndexOf("MPEG-4") >= 0 || currentTrack.KindAsString.IndexOf("QuickTime") >= 0))
                return false;
            }
            return true;
          }
        }
        return false;
      }
      catch (COMException ex)
      {
        this.DisabledNotify();
        return false;
      }
      catch (InvalidComObjectException ex)
      {
        this.DisabledNotify();
        return false;
      }
    }

    private void iTunes_OnCOMCallsEnabledEvent()
    {
      this.EnabledNotify();
    }

    /// <summary>
    /// The reason for disabling is ignored; every reason produces the same disabled notification.
    /// </summary>
    private void iTunes_OnCOMCallsDisabledEvent(ITCOMDisabledReason reason)
    {
      this.DisabledNotify();
    }

    private void iTunes_OnPlayerPlayEvent(object iTrack)
    {
      // Non-music items produce no notification at all, and currentTrack is not touched.
      if (!this.IsPlayingMusic())
        return;
      MSPlayedTrack msPlayedTrack = this.CreateMSTrack((IITTrack) iTrack);
      // The same file name as the remembered track means a resume of the remembered object. A
      // different file first closes the old track with a stop, then starts the new one. Example:
      // playing "a.mp3" again after a pause resumes it, while moving on to "b.mp3" sends a stop
      // for a.mp3 and then a play for b.mp3.
      if (this.currentTrack != null && ((MSTrack) this.currentTrack).File.Name.Equals(((MSTrack) msPlayedTrack).File.Name))
      {
        this.ResumeNotify(this.currentTrack);
      }
      else
      {
        if (this.currentTrack != null && !((MSTrack) this.currentTrack).File.Name.Equals(((MSTrack) msPlayedTrack).File.Name))
          this.StopNotify(this.currentTrack);
        this.currentTrack = msPlayedTrack;
        this.PlayNotify(msPlayedTrack);
      }
    }

    private void iTunes_OnPlayerStopEvent(object iTrack)
    {
      MSPlayedTrack msPlayedTrack = this.CreateMSTrack((IITTrack) iTrack);
      // A stop event for the track that is still current, matched by play-order index, is reported
      // as a pause and keeps currentTrack. Any other stop clears currentTrack and reports a real
      // stop.
      if (iTrack != null && this.iTunes.CurrentTrack != null && ((IITTrack) iTrack).PlayOrderIndex == this.iTunes.CurrentTrack.PlayOrderIndex)
      {
        this.PauseNotify(msPlayedTrack);
      }
      else
      {
        this.currentTrack = null;
        this.StopNotify(msPlayedTrack);
      }
    }

    private void iTunes_OnAboutToPromptUserToQuitEvent()
    {
      this.ExitNotify();
    }
  }
}
