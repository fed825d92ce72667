/*
 * Defines the common contract that player-specific classes implement, so the rest of the program
 * can query the current track, playlist, volume and library size, press transport buttons, and add
 * or create playlists without knowing which player is behind it. Subclasses report player activity
 * through the seven events and can raise each one only through the matching protected notify
 * method.
 */
using System.Collections;
using WelriRia;

namespace SelteMex
{
  public abstract class PlayerAccess
  {
    public abstract void ReleaseAccess();

    public abstract MSPlayedTrack CurrentTrack();

    public abstract MSPlaylist CurrentPlaylist();

    public abstract int CurrentPlaylistSize();

    public abstract bool IsPlaying();

    public abstract bool IsPaused();

    public abstract void ForceTrackStop();

    public abstract void BackButtonClick();

    public abstract void PlayButtonClick();

    public abstract void PauseButtonClick();

    public abstract void SkipButtonClick();

    public abstract int GetNumTracksInLibrary();

    public abstract PlayerResponse AddTracksToCurrentPlaylist(
      ArrayList fileNames,
      out int plistSize);

    public abstract PlayerResponse CreatePlaylist(ArrayList fileNames, string name);

    public abstract PlayerResponse GetCurrentVolume(out int volume);

    /// <summary>
    /// Each event is raised only from its notify method below. With no subscriber the notify method
    /// does nothing, so a subclass can call it unconditionally.
    /// </summary>
    public event OnEnabled OnPlayerEnabled;

    public event OnDisabled OnPlayerDisabled;

    public event OnPlay OnPlayerPlayed;

    public event OnPause OnPlayerPaused;

    public event OnStop OnPlayerStopped;

    public event OnResume OnPlayerResumed;

    public event OnExit OnPlayerClosing;

    protected virtual void EnabledNotify()
    {
      if (this.OnPlayerEnabled != null)
        this.OnPlayerEnabled();
    }

    protected virtual void DisabledNotify()
    {
      if (this.OnPlayerDisabled == null)
        return;
      this.OnPlayerDisabled();
    }

    /// <summary>
    /// The track passed here goes unchanged to subscribers, and it may be null when a subclass
    /// builds it from an absent media item.
    /// </summary>
    protected virtual void PlayNotify(MSPlayedTrack t)
    {
      if (this.OnPlayerPlayed == null)
        return;
      this.OnPlayerPlayed(t);
    }

    protected virtual void PauseNotify(MSPlayedTrack t)
    {
      if (this.OnPlayerPaused == null)
        return;
      this.OnPlayerPaused(t);
    }

    protected virtual void StopNotify(MSPlayedTrack t)
    {
      if (this.OnPlayerStopped == null)
        return;
      this.OnPlayerStopped(t);
    }

    protected virtual void ResumeNotify(MSPlayedTrack t)
    {
      if (this.OnPlayerResumed == null)
        return;
      this.OnPlayerResumed(t);
    }

    protected virtual void ExitNotify()
    {
      if (this.OnPlayerClosing == null)
        return;
      this.OnPlayerClosing();
    }
  }
}
