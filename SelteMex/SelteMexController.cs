using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using BelleTra;
using Microsoft.MediaPlayer.Interop;
using WelriRia;

namespace SelteMex
{
	/// <summary>
	/// Creates the services, keeps the shared state in the DataManager, and tells the windows about
	/// every change through its events. Commands, the player and the library builder report on
	/// their own threads; every event and every client callback that reaches the windows is
	/// posted to the main form's thread, and held back until the form has a handle.
	/// </summary>
	public class SelteMexController
	{
		/// <summary>
		/// The recommendation list shows seven rows.
		/// </summary>
		private const int NUM_RECS = 7;
		private const int NUM_COMMUNITY_TAGS = 200;
		private const int NUM_HISTORY_TRACKS = 5;
		private const int NUM_LISTENER_PLAYS = 50;

		public event ControllerHasShutDown ControllerHasShutDown;
		public event ShutDownSelteMex ShutDownSelteMex;
		public event StartupFinished StartupFinished;
		public event OnlineStatusChange OnlineStatusChange;
		public event ReachedServerChange ReachedServerChange;
		public event BeginningToValidateUser BeginningToValidateUser;
		public event FinishedValidatingUser FinishedValidatingUser;
		public event PromptForLogin PromptForLogin;
		public event ClientVersionAvailableChange ClientVersionAvailableChange;
		public event VisibilityChanged VisibilityChanged;
		public event PlayerStateChange PlayerStateChange;
		public event PlayerAvailabilityChange PlayerAvailabilityChange;
		public event CurrentTrackInfoUpdated CurrentTrackInfoUpdated;
		public event CurrentTrackAllTagsUpdated CurrentTrackAllTagsUpdated;
		public event BeginningToFetchRecs BeginningToFetchRecs;
		public event CurrentTrackRecsUpdated CurrentTrackRecsUpdated;
		public event ClipLoading ClipLoading;
		public event ClipPlaying ClipPlaying;
		public event ClipStopped ClipStopped;
		public event BeginningToPopulateLibrary BeginningToPopulateLibrary;
		public event LibraryPopulationCountUpdated LibraryPopulationCountUpdated;
		public event FinishedPopulatingLibrary FinishedPopulatingLibrary;
		public event LibraryBuildCompleted LibraryBuildCompleted;
		public event ContactsUpdated ContactsUpdated;
		public event InfluencesUpdated InfluencesUpdated;
		public event ListenersUpdated ListenersUpdated;

		private DataManager myDataMan = null;
		private SelteMexSettings mySettings = null;
		private Form parentForm = null;

		private LocalLibraryService localLibraryService = null;
		private RemoteLibraryService remoteLibraryService = null;
		private TrackInfoService trackInfoService = null;
		private UtilityService utilityService = null;
		private PlayerInteropService playerInteropService = null;

		private WindowsMediaPlayer clipPlayer = null;
		private System.Threading.Timer progressTimer = null;
		private Abortable lastStopReport = null;

		/// <summary>
		/// Calls raised before the form has a handle, each as { delegate, args }, posted in order
		/// once it has one.
		/// </summary>
		private ArrayList pendingCalls = new ArrayList();
		private bool handleReady = false;

		private object stateLock = new object();
		private bool started = false;
		private bool stopped = false;
		private bool onlineStarted = false;
		private bool promptOnFailure = false;
		private bool communityOpen = false;

		/// <summary>
		/// Runs on the form's thread, which is why the player and the clip player are made here.
		/// Nothing is raised from here.
		/// </summary>
		public SelteMexController(DataManager data, SelteMexSettings settings, Form parentForm)
		{
			myDataMan = data;
			mySettings = settings;
			this.parentForm = parentForm;

			myDataMan.UserName = myDataMan.TempUserName = settings.UserName;
			myDataMan.Password = myDataMan.TempPassword = settings.Password;
			myDataMan.LibraryFile = settings.LibraryFile;
			myDataMan.LibId = settings.GetLibId();
			myDataMan.Visible = settings.Visible;
			myDataMan.CommunitySaveLocation = settings.CommunitySaveLocation;
			myDataMan.CommunitySaveHeight = settings.CommunitySaveHeight;
			myDataMan.CommunitySplitPosition = settings.CommunitySplitPosition;
			myDataMan.CommContactDisplayState = settings.CommContactDisplayState;
			myDataMan.CommListenersDisplayState = settings.CommListenersDisplayState;
			// Commands read the URLs before the server has sent any.
			myDataMan.URLs = new MSURLs();
			myDataMan.RecTracks = new ArrayList();
			myDataMan.ContactList = new ArrayList();
			myDataMan.InfluenceList = new ArrayList();
			myDataMan.ListeningList = new ArrayList();

			localLibraryService = new LocalLibraryService(myDataMan);
			remoteLibraryService = new RemoteLibraryService(myDataMan, localLibraryService);
			trackInfoService = new TrackInfoService(mySettings, myDataMan, localLibraryService, localLibraryService);
			utilityService = new UtilityService(myDataMan);
			playerInteropService = new PlayerInteropService(mySettings, parentForm);

			localLibraryService.PopulationDone += new CommandClient(library_PopulationDone);
			localLibraryService.BuildCancelled += new CommandClient(library_BuildEnded);
			localLibraryService.NetworkFailure += new CommandClient(library_BuildEnded);

			playerInteropService.OnPlayerEnabled += new OnEnabled(player_Enabled);
			playerInteropService.OnPlayerDisabled += new OnDisabled(player_Disabled);
			playerInteropService.OnPlayerPlayed += new OnPlay(player_Played);
			playerInteropService.OnPlayerPaused += new OnPause(player_Paused);
			playerInteropService.OnPlayerResumed += new OnResume(player_Resumed);
			playerInteropService.OnPlayerStopped += new OnStop(player_Stopped);
			playerInteropService.OnPlayerClosing += new OnExit(player_Closing);

			try
			{
				clipPlayer = new WindowsMediaPlayerClass();
				clipPlayer.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(clipPlayer_PlayStateChange);
				myDataMan.WMPAvailable = true;
			}
			catch (Exception e)
			{
				MSLogger.error("No media player for clips", e);
			}

			progressTimer = new System.Threading.Timer(new TimerCallback(progressTimer_Tick), null, Timeout.Infinite, Timeout.Infinite);

			handleReady = parentForm.IsHandleCreated;
			parentForm.HandleCreated += new EventHandler(parentForm_HandleCreated);
		}

		public SelteMexSettings Settings
		{
			get { return mySettings; }
		}

		#region startup and shutdown

		/// <summary>
		/// Runs on its own thread. Startup goes on in the replies: ping, validation of the stored
		/// user, then FinishStartup.
		/// </summary>
		public void StartController()
		{
			PingServer();
		}

		/// <summary>
		/// Runs once, online or not, after the startup ping or validation.
		/// </summary>
		private void FinishStartup()
		{
			lock (stateLock)
			{
				if (started || stopped)
					return;
				started = true;
			}
			bool online = myDataMan.Online;
			// True means the database was recreated and needs a full rebuild.
			bool rebuild = localLibraryService.StartService();
			if (online)
				StartOnline(rebuild);
			else if (rebuild)
				RebuildLibrary(false);
			// The player lives on the form's thread; a track already playing is announced from
			// StartService.
			Raise(new MethodInvoker(playerInteropService.StartService));
			// The menu's visibility tick follows the saved setting.
			RaiseEvent(() => VisibilityChanged);
			RaiseEvent(() => StartupFinished);
		}

		/// <summary>
		/// Runs once, when the client is first online: at startup or at a later login or ping.
		/// </summary>
		private void StartOnline(bool rebuild)
		{
			onlineStarted = true;
			localLibraryService.GetValidLibraryId();
			mySettings.SetLibId(myDataMan.LibId);
			utilityService.CheckForNewerVersion(new CommandClientString(version_Replied));
			remoteLibraryService.ReportOfflinePlays(null);
			FetchContacts();
			if (rebuild)
			{
				RebuildLibrary(false);
				return;
			}
			switch (mySettings.GetLibraryState())
			{
				case LibraryState.PARTIAL:
					PopulateLibrary();
					break;
				case LibraryState.PARTIAL_REBUILD:
					RebuildLibrary(true);
					break;
				case LibraryState.BUILT:
					localLibraryService.UpdateLibrary();
					break;
			}
		}

		/// <summary>
		/// May be called twice, also from inside the controller's own events. Copies the state
		/// kept only in the DataManager back to the settings, which the caller saves.
		/// </summary>
		public void StopController()
		{
			lock (stateLock)
			{
				if (stopped)
					return;
				stopped = true;
			}
			progressTimer.Change(Timeout.Infinite, Timeout.Infinite);
			if (myDataMan.IsPlayingClip)
				clipPlayer.controls.stop();
			// Stopping the player service reports the stop of a track in progress; that report is
			// given a few seconds to reach the server or the offline store.
			playerInteropService.StopService();
			for (int i = 0; lastStopReport != null && !lastStopReport.IsDone() && i < 50; i++)
				Thread.Sleep(100);
			localLibraryService.StopService();

			mySettings.SetLibId(myDataMan.LibId);
			mySettings.CommunitySaveLocation = myDataMan.CommunitySaveLocation;
			mySettings.CommunitySaveHeight = myDataMan.CommunitySaveHeight;
			mySettings.CommunitySplitPosition = myDataMan.CommunitySplitPosition;
			mySettings.CommContactDisplayState = myDataMan.CommContactDisplayState;
			mySettings.CommListenersDisplayState = myDataMan.CommListenersDisplayState;
			mySettings.PreferredPlayer = myDataMan.PreferredPlayer;
		}

		#endregion

		#region online status, login, version

		/// <summary>
		/// ReachedServerChange follows every reply. A reachable server also brings the URLs and,
		/// without a validated user, a validation of the stored one.
		/// </summary>
		public void PingServer()
		{
			utilityService.PingServer(new CommandClient(ping_Replied));
		}

		private void ping_Replied(CommandStatus status)
		{
			myDataMan.ReachedServer = (status == CommandStatus.SUCCESS);
			RaiseEvent(() => ReachedServerChange);
			if (myDataMan.ReachedServer)
				utilityService.FetchBaseUrls();
			if (myDataMan.ReachedServer && !myDataMan.CurrentUserValidated)
			{
				myDataMan.TempUserName = myDataMan.UserName;
				myDataMan.TempPassword = myDataMan.Password;
				promptOnFailure = true;
				ValidateUser();
			}
			else
			{
				SetOnline();
				FinishStartup();
			}
		}

		/// <summary>
		/// Validates TempUserName/TempPassword, which the caller sets.
		/// </summary>
		public void ValidateUser()
		{
			RaiseEvent(() => BeginningToValidateUser);
			utilityService.ValidateUser(new CommandClientMSUser(user_Validated), myDataMan.TempUserName, myDataMan.TempPassword);
		}

		private void user_Validated(CommandStatus status, MSUser user)
		{
			myDataMan.ReachedServer = (status != CommandStatus.NETWORK_ERROR);
			myDataMan.CurrentUserValidated = (user != null);
			if (user != null)
			{
				myDataMan.UserName = mySettings.UserName = myDataMan.TempUserName;
				myDataMan.Password = mySettings.Password = myDataMan.TempPassword;
				myDataMan.UserAlias = user.Alias;
				myDataMan.UserId = user.MsId;
				myDataMan.ShareProfile = user.ShareProfile;
			}
			RaiseEvent(() => ReachedServerChange);
			SetOnline();
			RaiseEvent(() => FinishedValidatingUser);
			// Stored credentials the server turns down bring up the login, after startup has
			// finished so that the preferences dialog is listening.
			bool prompt = promptOnFailure && user == null && myDataMan.ReachedServer;
			promptOnFailure = false;
			if (user != null && started && onlineStarted)
				FetchContacts();
			else if (user != null && started)
				StartOnline(false);
			FinishStartup();
			if (prompt)
				RaiseEvent(() => PromptForLogin);
		}

		private void SetOnline()
		{
			myDataMan.Online = myDataMan.ReachedServer && myDataMan.CurrentUserValidated;
			RaiseEvent(() => OnlineStatusChange);
		}

		private void version_Replied(CommandStatus status, string version)
		{
			if (status == CommandStatus.SUCCESS && version != null)
			{
				myDataMan.NewestVersion = version;
				RaiseEvent(() => ClientVersionAvailableChange);
			}
		}

		public void SetVisibility(bool visible)
		{
			myDataMan.Visible = visible;
			RaiseEvent(() => VisibilityChanged);
		}

		#endregion

		#region player and now playing

		public void PlayerBackButtonClick()
		{
			playerInteropService.PlayerBackButtonClick();
		}

		public void PlayerPlayButtonClick()
		{
			playerInteropService.PlayerPlayButtonClick();
		}

		public void PlayerPauseButtonClick()
		{
			playerInteropService.PlayerPauseButtonClick();
		}

		public void PlayerSkipButtonClick()
		{
			if (myDataMan.CurrentTrack != null)
				myDataMan.CurrentTrack.Skipped = true;
			playerInteropService.PlayerSkipButtonClick();
		}

		private void player_Enabled()
		{
			myDataMan.PlayerAvailable = true;
			RaiseEvent(() => PlayerAvailabilityChange);
		}

		private void player_Disabled()
		{
			myDataMan.PlayerAvailable = false;
			RaiseEvent(() => PlayerAvailabilityChange);
		}

		/// <summary>
		/// A new track: the one before it ends here if no stop came for it. Its info, then its
		/// recommendations, tags and listeners are fetched from the server.
		/// </summary>
		private void player_Played(MSPlayedTrack t)
		{
			lock (stateLock)
			{
				ReportStop();
				t.StartTime = DateTime.Now;
				myDataMan.CurrentTrack = t;
				myDataMan.PlayerState = PlayingState.PLAYING;
			}
			RaiseEvent(() => PlayerStateChange);
			RaiseEvent(() => BeginningToFetchRecs);
			trackInfoService.FetchTrackInfo((s, resolved) => track_Resolved(resolved, t), t);
		}

		private void player_Paused(MSPlayedTrack t)
		{
			SetPlayerState(PlayingState.PAUSED);
		}

		private void player_Resumed(MSPlayedTrack t)
		{
			SetPlayerState(PlayingState.PLAYING);
		}

		private void player_Stopped(MSPlayedTrack t)
		{
			lock (stateLock)
			{
				ReportStop();
			}
			SetPlayerState(PlayingState.STOPPED);
		}

		private void player_Closing()
		{
			RaiseEvent(() => ShutDownSelteMex);
			RaiseEvent(() => ControllerHasShutDown);
		}

		private void SetPlayerState(PlayingState state)
		{
			if (myDataMan.CurrentTrack == null)
				return;
			myDataMan.PlayerState = state;
			RaiseEvent(() => PlayerStateChange);
		}

		/// <summary>
		/// Reports the end of the current track unless it has already stopped.
		/// </summary>
		private void ReportStop()
		{
			MSPlayedTrack current = myDataMan.CurrentTrack;
			if (current == null || myDataMan.PlayerState == PlayingState.STOPPED)
				return;
			current.StopTime = DateTime.Now;
			lastStopReport = remoteLibraryService.StopPlay(null, current);
		}

		private bool IsCurrent(MSPlayedTrack t)
		{
			return myDataMan.CurrentTrack == t && myDataMan.PlayerState != PlayingState.STOPPED;
		}

		/// <summary>
		/// The resolved copy takes the played track's place; the play is reported only now,
		/// because a track without server ids is not reported.
		/// </summary>
		private void track_Resolved(MSPlayedTrack resolved, MSPlayedTrack t)
		{
			lock (stateLock)
			{
				if (!IsCurrent(t))
					return;
				if (resolved != null)
				{
					resolved.Skipped = t.Skipped;
					myDataMan.CurrentTrack = resolved;
				}
			}
			MSPlayedTrack current = myDataMan.CurrentTrack;
			RaiseEvent(() => CurrentTrackInfoUpdated);
			remoteLibraryService.StartPlay(null, current);
			trackInfoService.FetchTrackRecs((s, recs, id) => recs_Arrived(recs, current), current, NUM_RECS);
			trackInfoService.FetchTrackAllTags(new CommandClientMSTrack(tags_Arrived), current.MsId);
			if (communityOpen)
				FetchListeners();
		}

		/// <summary>
		/// Without recommendations a random track is shown instead.
		/// </summary>
		private void recs_Arrived(ArrayList recs, MSPlayedTrack t)
		{
			if (!IsCurrent(t))
				return;
			if (recs != null && recs.Count > 0)
			{
				myDataMan.RecTracks = recs;
				RaiseEvent(() => CurrentTrackRecsUpdated);
			}
			else
			{
				trackInfoService.FetchRandomTrack((s, random) => random_Arrived(random, t));
			}
		}

		private void random_Arrived(MSTrack random, MSPlayedTrack t)
		{
			if (!IsCurrent(t))
				return;
			myDataMan.RecTracks = new ArrayList();
			myDataMan.RandomTrack = random;
			RaiseEvent(() => CurrentTrackRecsUpdated);
		}

		#endregion

		#region tags

		public void SetCurrentTrackUserTags(long trackId, ArrayList tags)
		{
			remoteLibraryService.SetUserTrackTags(s => trackInfoService.FetchTrackAllTags(new CommandClientMSTrack(tags_Arrived), trackId), trackId, tags);
		}

		private void tags_Arrived(CommandStatus status, MSTrack track)
		{
			MSPlayedTrack current = myDataMan.CurrentTrack;
			if (current == null || track == null || current.MsId != track.MsId)
				return;
			if (status == CommandStatus.SUCCESS)
			{
				lock (current)
				{
					current.PersonalTags = track.PersonalTags;
					current.CommunityTags = track.CommunityTags;
				}
			}
			RaiseEvent(() => CurrentTrackAllTagsUpdated);
		}

		public ArrayList GetLibraryPersonalTags()
		{
			return localLibraryService.GetLibraryPersonalTags();
		}

		public Abortable GetLibraryCommunityTags(CommandClientMSCommunityTagList client)
		{
			return GetLibraryCommunityTags(client, NUM_COMMUNITY_TAGS);
		}

		public Abortable GetLibraryCommunityTags(CommandClientMSCommunityTagList client, int numTags)
		{
			return remoteLibraryService.FetchTopCommunityTags((s, tags) => Raise(client, s, tags), numTags);
		}

		public ArrayList GetLibraryTracksForPersonalTag(string tagName)
		{
			return GetLibraryTracksForPersonalTag(tagName, int.MaxValue);
		}

		public ArrayList GetLibraryTracksForPersonalTag(string tagName, int maxTracks)
		{
			return localLibraryService.GetLibraryTracksForPersonalTag(tagName, maxTracks);
		}

		public Abortable GetLibraryTracksForCommunityTag(CommandClientMSTrackList client, string tagName)
		{
			return GetLibraryTracksForCommunityTag(client, tagName, int.MaxValue);
		}

		public Abortable GetLibraryTracksForCommunityTag(CommandClientMSTrackList client, string tagName, int maxTracks)
		{
			return remoteLibraryService.FetchTracksForCommunityTag((s, tracks) => Raise(client, s, tracks), tagName, maxTracks);
		}

		#endregion

		#region playlists

		public Abortable BuildPlaylist(CommandClientMSTrackList client, ArrayList rules, int maxTracks)
		{
			return remoteLibraryService.BuildPlaylist((s, tracks) => Raise(client, s, tracks), rules, maxTracks);
		}

		public Abortable AutoGenPlaylists(CommandClientMSTrackListList client, int numPlaylists, int numTracks)
		{
			return remoteLibraryService.AutoGenPlaylists((s, lists) => Raise(client, s, lists), numPlaylists, numTracks);
		}

		public bool CreatePlaylist(ArrayList tracks)
		{
			return CreatePlaylist(tracks, "SelteMex " + DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
		}

		/// <summary>
		/// Makes the player playlist from the tracks' files; tracks without a file are left out.
		/// </summary>
		public bool CreatePlaylist(ArrayList tracks, string name)
		{
			ArrayList fileNames = new ArrayList();
			foreach (MSTrack track in tracks)
			{
				if (track.File.Name != string.Empty)
					fileNames.Add(track.File.Name);
			}
			return playerInteropService.CreatePlaylist(fileNames, name) == PlayerResponse.SUCCESS;
		}

		/// <summary>
		/// Copies the tracks' files and an m3u playlist of them into the directory, which must
		/// exist (a connected phone).
		/// </summary>
		public bool CreateAndSendPlaylistToDir(ArrayList tracks, string name, string directory)
		{
			if (directory == null || !Directory.Exists(directory))
				return false;
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			try
			{
				using (StreamWriter playlist = new StreamWriter(Path.Combine(directory, name + ".m3u")))
				{
					foreach (MSTrack track in tracks)
					{
						if (track.File.Name == string.Empty)
							continue;
						string fileName = Path.GetFileName(track.File.Name);
						File.Copy(track.File.Name, Path.Combine(directory, fileName), true);
						playlist.WriteLine(fileName);
					}
				}
				return true;
			}
			catch (Exception e)
			{
				MSLogger.error("Playlist export to " + directory + " failed", e);
				return false;
			}
		}

		public Abortable UploadPlaylist(CommandClient client, MSPlaylist playlist)
		{
			return remoteLibraryService.UploadPlaylist(s => Raise(client, s), playlist);
		}

		/// <summary>
		/// Without a player the client is told of the failure here.
		/// </summary>
		public Abortable RequestCurrentPlaylistInfo(CommandClientMSPlaylist client)
		{
			Abortable request = playerInteropService.RequestCurrentPlaylist((s, playlist) => Raise(client, s, playlist), localLibraryService);
			if (request == null)
				Raise(client, CommandStatus.FAILURE, null);
			return request;
		}

		public Abortable ImportPlaylist(MSPlaylist playlist, CommandClient client)
		{
			return playerInteropService.ImportPlaylist(s => Raise(client, s), playlist, localLibraryService, myDataMan);
		}

		#endregion

		#region library

		public void PopulateLibrary()
		{
			BeginBuild(LibraryState.PARTIAL);
			localLibraryService.PopulateLibrary();
		}

		public void RebuildLibrary(bool resuming)
		{
			BeginBuild(LibraryState.PARTIAL_REBUILD);
			localLibraryService.RebuildLibrary(resuming);
		}

		public void StopLibraryBuild()
		{
			localLibraryService.StopBuild();
		}

		public void SetLibraryState(LibraryState state)
		{
			mySettings.SetLibraryState(state);
		}

		/// <summary>
		/// Called after the user has changed: the old user's library is cleared with the old
		/// credentials.
		/// </summary>
		public void ClearLibrary(string oldUserName, string oldPassword)
		{
			localLibraryService.ClearLibrary(oldUserName, oldPassword);
			mySettings.SetLibId(myDataMan.LibId);
		}

		/// <summary>
		/// Until the build ends the counts are refreshed every two seconds.
		/// </summary>
		private void BeginBuild(LibraryState state)
		{
			mySettings.SetLibraryState(state);
			myDataMan.PlayerLibraryFileCount = playerInteropService.GetNumTracksInLibrary();
			UpdateCounts();
			RaiseEvent(() => BeginningToPopulateLibrary);
			progressTimer.Change(2000, 2000);
		}

		private void UpdateCounts()
		{
			myDataMan.ClientLibraryTrackCount = localLibraryService.GetTrackCount();
			myDataMan.ClientLibraryRecognizedTrackCount = localLibraryService.GetRecognizedTrackCount();
		}

		private void progressTimer_Tick(object state)
		{
			UpdateCounts();
			RaiseEvent(() => LibraryPopulationCountUpdated);
		}

		private void library_PopulationDone(CommandStatus status)
		{
			progressTimer.Change(Timeout.Infinite, Timeout.Infinite);
			UpdateCounts();
			mySettings.SetLibraryState(LibraryState.BUILT);
			RaiseEvent(() => FinishedPopulatingLibrary);
			RaiseEvent(() => LibraryBuildCompleted);
		}

		/// <summary>
		/// A cancelled build keeps the state its canceller set.
		/// </summary>
		private void library_BuildEnded(CommandStatus status)
		{
			progressTimer.Change(Timeout.Infinite, Timeout.Infinite);
			RaiseEvent(() => FinishedPopulatingLibrary);
		}

		#endregion

		#region clips

		/// <summary>
		/// The clip plays in a media player of its own while the music player waits paused.
		/// </summary>
		public void PlayClip(PlayClipEvent e)
		{
			if (clipPlayer == null)
				return;
			if (myDataMan.IsPlayingClip)
			{
				clipPlayer.controls.stop();
				RaiseEvent(() => ClipStopped);
			}
			else if (myDataMan.PlayerState == PlayingState.PLAYING)
			{
				myDataMan.WasPlaying = true;
				playerInteropService.PlayerPauseButtonClick();
			}
			int volume;
			playerInteropService.GetCurrentVolume(out volume);
			clipPlayer.settings.volume = volume;
			myDataMan.CurrentClipUri = e.URL;
			myDataMan.IsPlayingClip = true;
			RaiseEvent(() => ClipLoading);
			clipPlayer.URL = e.URL;
			clipPlayer.controls.play();
		}

		public void StopClip(StopClipEvent e)
		{
			if (clipPlayer == null)
				return;
			clipPlayer.controls.stop();
			ClipEnded();
		}

		/// <summary>
		/// Stops caused by StopClip or a new clip are handled there; only playing and the natural
		/// end come from here.
		/// </summary>
		private void clipPlayer_PlayStateChange(int newState)
		{
			if ((WMPPlayState) newState == WMPPlayState.wmppsPlaying && myDataMan.IsPlayingClip)
				RaiseEvent(() => ClipPlaying);
			else if ((WMPPlayState) newState == WMPPlayState.wmppsMediaEnded)
				ClipEnded();
		}

		private void ClipEnded()
		{
			lock (stateLock)
			{
				if (!myDataMan.IsPlayingClip)
					return;
				myDataMan.IsPlayingClip = false;
			}
			RaiseEvent(() => ClipStopped);
			if (myDataMan.WasPlaying)
			{
				myDataMan.WasPlaying = false;
				playerInteropService.PlayerPlayButtonClick();
			}
		}

		#endregion

		#region community

		/// <summary>
		/// An open community window gets fresh contacts, influences and listeners, and listeners
		/// again with every new track.
		/// </summary>
		public void CommunityWindowStatus(bool open)
		{
			communityOpen = open;
			if (open)
			{
				FetchContacts();
				new CommunityInfoRequestInfluences(new CommandClientMSUserList(influences_Arrived), myDataMan).Start();
				if (myDataMan.PlayerState == PlayingState.PLAYING)
					FetchListeners();
			}
		}

		private void FetchContacts()
		{
			new CommunityInfoRequestContacts(new CommandClientMSUserList(contacts_Arrived), myDataMan).Start();
		}

		private void contacts_Arrived(CommandStatus status, ArrayList users)
		{
			if (users != null)
			{
				FillTrackHistories(users);
				myDataMan.ContactList = users;
			}
			RaiseEvent(() => ContactsUpdated);
		}

		private void influences_Arrived(CommandStatus status, ArrayList users)
		{
			if (users != null)
			{
				FillTrackHistories(users);
				myDataMan.InfluenceList = users;
			}
			RaiseEvent(() => InfluencesUpdated);
		}

		/// <summary>
		/// The users other than this one who listen to the current track.
		/// </summary>
		private void FetchListeners()
		{
			long trackId = myDataMan.CurrentTrack.MsId;
			RunAsync(delegate()
			{
				ArrayList users;
				BelleTramunication.UsersListeningToTrack(myDataMan.ProductString, trackId, out users);
				ArrayList listeners = new ArrayList();
				if (users != null)
				{
					foreach (MSUser user in users)
					{
						if (user.MsId != myDataMan.UserId)
							listeners.Add(user);
					}
				}
				// The track's history tells when each listener last played it, newest first.
				ArrayList played;
				BelleTramunication.ListeningHistoryForTrack(myDataMan.ProductString, trackId, NUM_LISTENER_PLAYS, out played);
				foreach (MSUser user in listeners)
				{
					foreach (MSExternalTrackPlayed play in (played == null) ? new ArrayList() : played)
					{
						if (play.UserPlayed.MsId == user.MsId)
						{
							user.WhosListeningTrackPlayedTime = play.BeginTime;
							break;
						}
					}
				}
				FillTrackHistories(listeners);
				myDataMan.ListeningList = listeners;
				RaiseEvent(() => ListenersUpdated);
			});
		}

		/// <summary>
		/// The community rows show each user's last tracks.
		/// </summary>
		private void FillTrackHistories(ICollection users)
		{
			foreach (MSUser user in users)
			{
				user.TrackHistory = new ArrayList();
				BelleTramunication.ListeningHistoryForUser(myDataMan.ProductString, NUM_HISTORY_TRACKS, user, false);
			}
		}

		/// <summary>
		/// The client gets a user without an id when no user has that alias, and null when the
		/// lookup failed.
		/// </summary>
		public void ResolveUser(CommandClientMSUser client, string alias)
		{
			RunAsync(delegate()
			{
				MSUser user;
				ResponseStatus status = BelleTramunication.LookupUserByAlias(myDataMan.ProductString, alias, out user);
				if (user != null)
					FillTrackHistories(new MSUser[] { user });
				else if (status == ResponseStatus.SUCCESS)
					user = new MSUser();
				Raise(client, status == ResponseStatus.SUCCESS ? CommandStatus.SUCCESS : CommandStatus.FAILURE, user);
			});
		}

		public void AddContact(long userId, string requestMessage)
		{
			RunAsync(delegate()
			{
				BelleTramunication.RequestContact(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId, requestMessage);
				FetchContacts();
			});
		}

		public void RemoveContact(long userId)
		{
			RunAsync(delegate()
			{
				BelleTramunication.RemoveContact(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId);
				FetchContacts();
			});
		}

		public void AcceptContact(long userId)
		{
			RunAsync(delegate()
			{
				BelleTramunication.AcceptContact(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId);
				FetchContacts();
			});
		}

		public void DenyContact(long userId)
		{
			RunAsync(delegate()
			{
				BelleTramunication.DenyContact(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId);
				FetchContacts();
			});
		}

		public void AddInfluence(long userId)
		{
			RunAsync(delegate()
			{
				BelleTramunication.AddInfluence(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId);
				new CommunityInfoRequestInfluences(new CommandClientMSUserList(influences_Arrived), myDataMan).Start();
			});
		}

		public void RemoveInfluence(long userId)
		{
			RunAsync(delegate()
			{
				BelleTramunication.RemoveInfluence(myDataMan.ProductString, myDataMan.UserName, myDataMan.Password, userId);
				new CommunityInfoRequestInfluences(new CommandClientMSUserList(influences_Arrived), myDataMan).Start();
			});
		}

		#endregion

		#region threads

		private void RunAsync(ThreadStart work)
		{
			Thread worker = new Thread(delegate()
			{
				try
				{
					work();
				}
				catch (Exception e)
				{
					MSLogger.error("SelteMexController", e);
				}
			});
			worker.IsBackground = true;
			worker.Start();
		}

		private delegate Delegate Subscribers();

		/// <summary>
		/// The subscribers are read on the form's thread, so a handler of an earlier event can
		/// still subscribe to a later one, as if each event had been raised there.
		/// </summary>
		private void RaiseEvent(Subscribers subscribers)
		{
			Raise(new MethodInvoker(delegate()
			{
				Delegate d = subscribers();
				if (d != null)
					d.DynamicInvoke();
			}));
		}

		/// <summary>
		/// Posts the call to the form's thread without waiting for it, so no thread of the
		/// controller blocks on a handler (or a dialog a handler shows). Before the form has a
		/// handle the call is kept back.
		/// </summary>
		private void Raise(Delegate d, params object[] args)
		{
			if (d == null)
				return;
			lock (pendingCalls)
			{
				if (!handleReady)
				{
					pendingCalls.Add(new object[] { d, args });
					return;
				}
			}
			try
			{
				parentForm.BeginInvoke(d, args);
			}
			catch (Exception)
			{
				// the form has closed
			}
		}

		private void parentForm_HandleCreated(object sender, EventArgs e)
		{
			lock (pendingCalls)
			{
				handleReady = true;
				foreach (object[] call in pendingCalls)
					parentForm.BeginInvoke((Delegate) call[0], (object[]) call[1]);
				pendingCalls.Clear();
			}
		}

		#endregion
	}
}
