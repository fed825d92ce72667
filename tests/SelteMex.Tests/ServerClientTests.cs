/*
 * ServerFixture runs the local server as a separate mono process on a free loopback port, with
 * seed data and a fresh state folder. It also creates a second application domain whose config
 * file points the client's ServerUrl at that server. Tests hand their bodies to Run, which
 * executes them in that domain through Runner and rethrows any failure as text. xUnit shares one
 * fixture across a class's tests, so they share one server and its state, and Down and Up restart
 * it on the same port and folder. ProxyTests goes through a proxy run inside its test, whose
 * fixture names a host only that proxy resolves.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BelleTra;
using WelriRia;
using Xunit;

namespace SelteMex.Tests
{
	/// <summary>
	/// Starts the web service stand-in (stubs/server) on a free port, with a new folder for its
	/// state, and an application domain whose config file points the client's ServerUrl setting
	/// at it. Run executes a test body in that domain and brings a failure back as text.
	/// </summary>
	public class ServerFixture : IDisposable
	{
		/// <summary>
		/// The domain the client code runs in; its configuration file is the one written in the
		/// constructor, so the client's app settings come from there.
		/// </summary>
		private readonly AppDomain client;
		/// <summary>
		/// Lives in the client domain; calls on it cross into that domain.
		/// </summary>
		private readonly Runner runner;
		/// <summary>
		/// Replaced on each Up, so Down and Dispose act on the latest process.
		/// </summary>
		private Process server;
		/// <summary>
		/// A random name under the temp folder, passed to the server as its state folder and
		/// deleted with everything in it by Dispose.
		/// </summary>
		private readonly string config, serverArgs, bin, state = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		/// <summary>
		/// Derives from MarshalByRefObject so the fixture holds a proxy and the body runs in the
		/// client domain. It returns the exception's text, or null on success, so only a string
		/// comes back across the boundary.
		/// </summary>
		public class Runner : MarshalByRefObject
		{
			public string Run(CrossAppDomainDelegate body)
			{
				try { body(); return null; } catch (Exception e) { return e.ToString(); }
			}
		}

		public void Run(CrossAppDomainDelegate body)
		{
			string failure = runner.Run(body);
			// The message is the whole exception text with its stack trace, so the failure shows
			// where it happened in the client domain.
			if (failure != null) throw new Xunit.Sdk.XunitException(failure);
		}

		public ServerFixture() : this("1.0")
		{
		}

		/// <summary>The client's own version (App.config's ClientVersion) is the given one, its ServerUrl names the given host.</summary>
		protected ServerFixture(string clientVersion, string host = "127.0.0.1")
		{
			// The walk trims a trailing separator first: GetDirectoryName("/a/bin/") gives
			// "/a/bin", while "/a/bin" gives "/a", so without the trim the loop would not move up.
			string root = bin = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(root, "stubs", "data"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
			// Binding port 0 lets the system pick a free port; the listener is stopped so the
			// server can take that port.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// Arguments for mono: the server program, its port, the seed data folder and the state
			// folder.
			serverArgs = "SelteMexServer.exe " + port + " \"" + Path.Combine(root, "stubs", "data") + "\" \"" + state + "\"";
			// Started before the config is written and the domain made, so the server is ready
			// before any client code runs.
			Up();
			config = Path.Combine(Path.GetTempPath(), "SelteMexClient" + port + ".config");
			File.WriteAllText(config, "<configuration><appSettings><add key=\"ClientVersion\" value=\"" + clientVersion + "\"/><add key=\"PhonePath\" value=\"Phone\"/>"
				+ "<add key=\"ServerUrl\" value=\"http://" + host + ":" + port + "/\"/></appSettings></configuration>");
			// ApplicationBase is the test binaries' folder, so the client domain loads the same
			// assemblies as this one.
			client = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = bin, ConfigurationFile = config });
			runner = (Runner)client.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
		}

		/// <summary>Starts the server (again, on the same port, with the seed data and what clients changed before).</summary>
		public void Up()
		{
			// UseShellExecute is false so standard output can be redirected, and the working
			// directory lets the relative program name resolve against the test binaries.
			server = Process.Start(new ProcessStartInfo("mono", serverArgs) { WorkingDirectory = bin, UseShellExecute = false, RedirectStandardOutput = true });
			ManualResetEvent ready = new ManualResetEvent(false);
			// A null line marks the end of output and is ignored; the first line starting with
			// "listening" marks the server ready.
			server.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("listening")) ready.Set(); };
			server.BeginOutputReadLine();
			// Up to thirty seconds; the test fails if the server does not report in time.
			Assert.True(ready.WaitOne(30000));
		}

		/// <summary>Stops the server, which the client then cannot reach.</summary>
		public void Down()
		{
			server.Kill();
			// Waiting for exit means a following Up starts only after this process is gone.
			server.WaitForExit();
		}

		public void Dispose()
		{
			// The client domain is unloaded before the server is killed and its config and state
			// are removed.
			AppDomain.Unload(client);
			server.Kill();
			File.Delete(config);
			Directory.Delete(state, true);
		}
	}

	public class ServerClientTests : IClassFixture<ServerFixture>
	{
		/// <summary>
		/// The application name passed as the first argument of every call.
		/// </summary>
		private const string App = "SelteMex-W-W";
		private readonly ServerFixture client;

		public ServerClientTests(ServerFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void LoginChecksThePasswordAndServiceInfoComesBack()
		{
			client.Run(() =>
			{
				MSUser user;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.ValidateUser(App, "alice@example.com", "alice1", out user));
				Assert.Equal(1001, user.MsId);
				Assert.Equal("alice", user.Alias);
				// A wrong password gives BADREQUEST and leaves the user object with MsId -1.
				Assert.Equal(ResponseStatus.BADREQUEST, BelleTramunication.ValidateUser(App, "alice@example.com", "wrong", out user));
				Assert.Equal(-1, user.MsId);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.PingServer(App));
				string version;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.NewestClientVersion(App, out version));
				Assert.Equal("1.0", version);
				MSURLs urls;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetBaseUrls(App, out urls));
				// The base URLs point back at the server's own loopback address.
				Assert.StartsWith("http://127.0.0.1:", urls.DetailTrackUrl);
				MSTrack random;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetRandomTrack(App, out random));
				// A catalogue id, below the 1000000000 at which orphan ids start.
				Assert.InRange(random.MsId, 1, 999999999);
				Assert.EndsWith(".wma", random.ClipURI);
			});
		}

		[Fact]
		public void ResolveFillsCatalogueIdsAndStableOrphanIds()
		{
			client.Run(() =>
			{
				// The first track is lower-cased and comes back with the catalogue's capitalised
				// name, and the accented one must match too. The third, with its suffix, matches
				// no catalogue track and is given an orphan id.
				ArrayList tracks = new ArrayList { Local("the paper lanterns", "Harbour Lights", "lighthouse keeper"),
					Local("Élodie Marchand", "Café Nocturne", "Pluie"), Local("The Paper Lanterns", "Harbour Lights", "Lighthouse Keeper (Demo)") };
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.ResolveTracks(App, "bob@example.com", "bob2", tracks));
				MSTrack known = (MSTrack)tracks[0], accented = (MSTrack)tracks[1], orphan = (MSTrack)tracks[2];
				Assert.Equal(111, known.MsId);
				Assert.Equal("Lighthouse Keeper", known.Name);
				Assert.Equal(313, accented.MsId);
				Assert.True(orphan.MsId >= 1000000000);
				// The orphan still gets the catalogue artist that the first track resolved to.
				Assert.Equal(1, orphan.Artist.MsId);
				MSTrack again = Local("The Paper Lanterns", "Harbour Lights", "Lighthouse Keeper (Demo)");
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.ResolveTrack(App, "bob@example.com", "bob2", again));
				// Resolving the same details again gives the same orphan id, so orphan ids are
				// stable across calls.
				Assert.Equal(orphan.MsId, again.MsId);
				Assert.Equal(ResponseStatus.BADREQUEST, BelleTramunication.ResolveTrack(App, "bob@example.com", "wrong", Local("a", "b", "c")));
				// An empty list is NOINPUT rather than SUCCESS.
				Assert.Equal(ResponseStatus.NOINPUT, BelleTramunication.ResolveTracks(App, "bob@example.com", "bob2", new ArrayList()));
			});
		}

		[Fact]
		public void LibraryTagsRulesAndPlaylistsComeFromTheUsersLibrary()
		{
			client.Run(() =>
			{
				// Kept as constants, which the lambda uses without capturing them.
				const string user = "carol@example.com", pw = "carol3";
				long lib;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetNewLibraryId(App, user, pw, out lib));
				// The new library gets six catalogue ids; the tag and rule lookups below run over
				// just these.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.AddTracksToLibrary(App, user, pw, lib, new ArrayList { 111L, 112L, 311L, 312L, 411L, 412L }));
				ArrayList tags, ids, lists;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetTopCommunityTagsInLibrary(App, user, pw, lib, 3, out tags));
				Assert.Equal("jazz", ((MSCommunityTag)tags[0]).Name);
				Assert.Equal(4, ((MSCommunityTag)tags[0]).Strength);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetLibraryTracksWithTag(App, user, pw, lib, "brass", 10, out ids));
				Assert.Equal(new ArrayList { 411L, 412L }, ids);
				// Each rule is a pipe-joined string of five fields; the result of this pair is
				// pinned to 311 and 312.
				ArrayList rules = new ArrayList { "True|Contains|CommunityTrackTag|Is|jazz", "False|Contains|Track|Is|411" };
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetTracksToBuildPlaylist(App, user, pw, lib, rules, 10, out ids));
				Assert.Equal(new ArrayList { 311L, 312L }, ids);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.CreatePlaylistsFromLibrary(App, user, pw, lib, 2, 3, out lists));
				Assert.Equal(2, lists.Count);
				ArrayList first = (ArrayList)lists[0];
				Assert.Equal(3, first.Count);
				// No id of the second playlist may appear in the first, so the lists are disjoint.
				Assert.DoesNotContain(((ArrayList)lists[1]).ToArray(), first.Contains);
				// Another user cannot clear this library.
				Assert.Equal(ResponseStatus.BADREQUEST, BelleTramunication.ClearLibrary(App, "bob@example.com", "bob2", lib));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.ClearLibrary(App, user, pw, lib));
				// The status is not checked here; only the emptied tag list matters.
				BelleTramunication.GetTopCommunityTagsInLibrary(App, user, pw, lib, 3, out tags);
				Assert.Empty(tags);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.UploadPlaylist(App, user, pw, new MSPlaylist { Name = "mix" }));
			});
		}

		[Fact]
		public void RecommendationsLeaveOutTheSeedTheLibraryAndRecentPlays()
		{
			client.Run(() =>
			{
				ArrayList recs;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetSingleTrackRecommendations(App, 111, 5, out recs));
				// Five recommendations are asked for and five come back, none of them the seed
				// track.
				Assert.Equal(5, recs.Count);
				Assert.Equal(1, ((MSTrack)recs[0]).Artist.MsId);
				Assert.DoesNotContain(recs.ToArray(), t => ((MSTrack)t).MsId == 111);
				long lib;
				// Setup only: these statuses are not checked.
				BelleTramunication.GetNewLibraryId(App, "bob@example.com", "bob2", out lib);
				BelleTramunication.AddTracksToLibrary(App, "bob@example.com", "bob2", lib, new ArrayList { 112L, 113L });
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetNonLibrarySingleTrackRecommendations(App, lib, 111, 5, out recs));
				// Tracks already in the library are left out of the non-library recommendations.
				Assert.DoesNotContain(recs.ToArray(), t => ((MSTrack)t).MsId == 112 || ((MSTrack)t).MsId == 113);
				// The null argument still yields history-based recommendations, none of them among
				// the listed ids.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetHistoricalTrackRecommendations(App, "bob@example.com", "bob2", null, 5, out recs));
				Assert.NotEmpty(recs);
				Assert.DoesNotContain(recs.ToArray(), t => new ArrayList { 111L, 112L, 211L, 121L }.Contains(((MSTrack)t).MsId));
				// An id of -1 is NOINPUT.
				Assert.Equal(ResponseStatus.NOINPUT, BelleTramunication.GetSingleTrackRecommendations(App, -1, 5, out recs));
			});
		}

		[Fact]
		public void PlaysShowUpInListenersAndHistory()
		{
			client.Run(() =>
			{
				// A play spanning the last three minutes; Album and Artist exist on a new
				// MSPlayedTrack, so their ids are set in place.
				MSPlayedTrack play = new MSPlayedTrack { MsId = 613, StartTime = DateTime.Now.AddMinutes(-3), StopTime = DateTime.Now };
				play.Album.MsId = 61;
				play.Artist.MsId = 6;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.StartPlay(App, "erin@example.com", "erin5", play, true));
				ArrayList users;
				// While the play is started, its track lists the player among its listeners.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.UsersListeningToTrack(App, 613, out users));
				Assert.Equal("erin", ((MSUser)users[0]).Alias);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.StopPlay(App, "erin@example.com", "erin5", play, true));
				MSUser erin = new MSUser { MsId = 1005 };
				// The user object passed in is filled in place with its alias and at most two
				// history entries, newest assumed first by the name check.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.ListeningHistoryForUser(App, 2, erin, true));
				Assert.Equal("erin", erin.Alias);
				Assert.Equal(2, erin.TrackHistory.Count);
				Assert.Equal("Sparkplug", ((MSTrack)erin.TrackHistory[0]).Name);
				play.MsId = 999;
				// Stopping a play of a track that was never started is BADREQUEST.
				Assert.Equal(ResponseStatus.BADREQUEST, BelleTramunication.StopPlay(App, "erin@example.com", "erin5", play, true));
			});
		}

		[Fact]
		public void PersonalTagsAreReplacedAndCountInTheCommunityTags()
		{
			client.Run(() =>
			{
				const string user = "carol@example.com", pw = "carol3";
				ArrayList mine = new ArrayList { new MSPersonalTag { Name = "dusty" }, new MSPersonalTag { Name = "prairie" } };
				// Setting tags replaces the user's whole set on the track.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.SetUserTrackTags(App, user, pw, 513, mine));
				ArrayList tags;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.LookupPersonalTrackTags(App, user, pw, 513, out tags));
				Assert.Equal(new[] { "dusty", "prairie" }, new[] { ((MSPersonalTag)tags[0]).Name, ((MSPersonalTag)tags[1]).Name });
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.LookupCommunityTrackTags(App, 513, out tags));
				// A personal tag also counts once in the track's community tags.
				Assert.Contains(tags.ToArray(), t => ((MSCommunityTag)t).Name == "prairie" && ((MSCommunityTag)t).TrackOccurrences == 1);
				// An empty list clears the user's tags on the track.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.SetUserTrackTags(App, user, pw, 513, new ArrayList()));
				// The multi-track lookup returns MSTrack objects in the order of the ids asked
				// for, each with its PersonalTags.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.LookupPersonalTracksTags(App, user, pw, new ArrayList { 513L, 311L }, out tags));
				Assert.Empty(((MSTrack)tags[0]).PersonalTags);
				Assert.Equal("rainy day", ((MSPersonalTag)((MSTrack)tags[1]).PersonalTags[0]).Name);
				// An id of -1 is NOINPUT.
				Assert.Equal(ResponseStatus.NOINPUT, BelleTramunication.LookupCommunityTrackTags(App, -1, out tags));
			});
		}

		[Fact]
		public void ContactRequestsInfluencesAndUserLookup()
		{
			client.Run(() =>
			{
				const string user = "erin@example.com", pw = "erin5";
				ArrayList contacts, users;
				// The first contact is a request waiting for this user, with its message.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetContacts(App, user, pw, true, out contacts));
				MSContact alice = (MSContact)contacts[0];
				Assert.Equal(MSContact.Status.REQUESTED, alice.ContactStatus);
				Assert.Equal("add me?", alice.RequestMessage);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.AcceptContact(App, user, pw, 1001));
				// Denying a user who sent no request is BADREQUEST; the next call sends that user
				// a request instead.
				Assert.Equal(ResponseStatus.BADREQUEST, BelleTramunication.DenyContact(App, user, pw, 1003));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.RequestContact(App, user, pw, 1003, "hi"));
				BelleTramunication.GetContacts(App, user, pw, true, out contacts);
				Assert.Equal(MSContact.Status.APPROVED, ((MSContact)contacts[0]).ContactStatus);
				// Once accepted, the contact shows its email.
				Assert.Equal("alice@example.com", ((MSContact)contacts[0]).Email);
				Assert.Equal(MSContact.Status.PENDING, ((MSContact)contacts[1]).ContactStatus);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.RemoveContact(App, user, pw, 1003));
				BelleTramunication.GetContacts(App, user, pw, true, out contacts);
				// Removing the pending contact leaves only the accepted one.
				Assert.Single(contacts);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.AddInfluence(App, user, pw, 1002));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetInfluences(App, user, pw, out users));
				Assert.Equal("bob", ((MSUser)users[0]).Alias);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.RemoveInfluence(App, user, pw, 1002));
				BelleTramunication.GetInfluences(App, user, pw, out users);
				Assert.Empty(users);
				MSUser found;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.LookupUserByAlias(App, "carol", out found));
				Assert.Equal(1003, found.MsId);
				// An unknown alias leaves found null; the status is not checked.
				BelleTramunication.LookupUserByAlias(App, "dave", out found);
				Assert.Null(found);
			});
		}

		[Fact]
		public void LibraryTagsAndContactsOutliveARestart()
		{
			const string user = "alice@example.com", pw = "alice1";
			client.Run(() =>
			{
				// The id goes to a static field: both bodies run in the client domain, where the
				// static keeps the id between them without the lambdas capturing a local.
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetNewLibraryId(App, user, pw, out library));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.AddTracksToLibrary(App, user, pw, library, new ArrayList { 111L, 112L }));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.SetUserTrackTags(App, user, pw, 112, new ArrayList { new MSPersonalTag { Name = "day one" } }));
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.AcceptContact(App, user, pw, 1003));
			});
			// Down kills the server and Up starts it again with the same arguments, so whatever
			// the first body changed has to come back from the state folder.
			client.Down();
			client.Up();
			client.Run(() =>
			{
				ArrayList ids, tags, contacts;
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetLibraryTracksWithTag(App, user, pw, library, "day one", 10, out ids));
				Assert.Equal(new ArrayList { 112L }, ids);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.LookupPersonalTrackTags(App, user, pw, 112, out tags));
				Assert.Equal("day one", ((MSPersonalTag)tags[0]).Name);
				Assert.Equal(ResponseStatus.SUCCESS, BelleTramunication.GetContacts(App, user, pw, true, out contacts));
				Assert.Contains(contacts.ToArray(), c => ((MSContact)c).MsId == 1003 && ((MSContact)c).ContactStatus == MSContact.Status.APPROVED);
			});
		}

		/// <summary>
		/// Set and read only inside client.Run, so it holds a value only in the client domain.
		/// </summary>
		private static long library;

		/// <summary>
		/// Builds a track with local names only and no ids, as input for the resolve calls.
		/// </summary>
		private static MSTrack Local(string artist, string album, string name)
		{
			MSTrack track = new MSTrack(false);
			track.Artist.LocalName = artist;
			track.Album.LocalName = album;
			track.LocalName = name;
			return track;
		}
	}

	/// <summary>A ServerUrl host that only the proxy resolves, as Mono sends loopback addresses past a proxy.</summary>
	public class ProxiedClientFixture : ServerFixture
	{
		public ProxiedClientFixture() : base("1.0", "selte.proxied")
		{
		}
	}

	/// <summary>
	/// The client through a proxy that asks for credentials, which the client's prompt takes from the user.
	/// </summary>
	[Collection("players")]
	public class ProxyTests : IClassFixture<ProxiedClientFixture>
	{
		/// <summary>
		/// Typed as the base fixture, since only Run is used.
		/// </summary>
		private readonly ServerFixture client;

		public ProxyTests(ProxiedClientFixture fixture)
		{
			client = fixture;
		}

		[Fact]
		public void AProxyAskingForCredentialsGetsThoseTypedInItsPrompt()
		{
			client.Run(() =>
			{
				// The proxy answers 407 to a request without credentials and sends the others on to the web service stand-in.
				// Like most proxies it keeps a connection open for the client's next request: Mono may send the request
				// again with the credentials on the connection that brought the 407, which fails if the proxy closed it.
				TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
				// Port 0 gives a free loopback port, read back when http_proxy is set.
				proxy.Start();
				// The decoded user:password of each request that carried credentials, in arrival
				// order; connection threads add to it.
				ArrayList seen = new ArrayList();
				// Accepts connections forever on a background thread and serves each on its own
				// background thread, so neither keeps the process alive.
				new Thread(() =>
				{
					while (true)
					{
						TcpClient connection = proxy.AcceptTcpClient();
						new Thread(() =>
						{
							try
							{
								StreamReader request = new StreamReader(connection.GetStream(), Encoding.ASCII);
								// Serves requests one after another on the same connection until
								// the client closes it, which keeps a connection that got a 407
								// usable for the retry.
								for (string line; (line = request.ReadLine()) != null;)
								{
									// For a proxy request the second token of the request line is
									// the absolute URL; the answer stays 407 with a Basic
									// challenge unless credentials arrive.
									string url = line.Split(' ')[1], auth = null, status = "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"";
									// The headers end at a blank line. The 27 characters of
									// "Proxy-Authorization: Basic " and the 16 of "Content-Length:
									// " are cut off before the value is read.
									char[] body = new char[0];
									for (string header; (header = request.ReadLine()) != "";)
										if (header.StartsWith("Proxy-Authorization: Basic "))
											auth = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(27)));
										else if (header.StartsWith("Content-Length: "))
											body = new char[int.Parse(header.Substring(16))];
									// The body is read even for a 407, so the next read starts at
									// the next request line.
									request.ReadBlock(body, 0, body.Length);
									byte[] answer = new byte[0];
									if (auth != null)
									{
										seen.Add(auth);
										// The host is rewritten to loopback, which Mono sends past
										// the proxy, so this forward reaches the server directly;
										// WebClient.UploadData posts the body.
										answer = new WebClient().UploadData(url.Replace("selte.proxied", "127.0.0.1"), Encoding.ASCII.GetBytes(body));
										status = "200 OK";
									}
									// Content-Length, zero for a 407, tells the client where the
									// answer ends so the connection can carry the next request.
									byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + answer.Length + "\r\n\r\n");
									connection.GetStream().Write(head, 0, head.Length);
									connection.GetStream().Write(answer, 0, answer.Length);
								}
							}
							catch (IOException)
							{
							}
							// An IOException from a closed connection just ends the loop before
							// the close.
							connection.Close();
						}) { IsBackground = true }.Start();
					}
				}) { IsBackground = true }.Start();
				// Mono's default proxy is read from http_proxy for each request.
				string machine = Environment.GetEnvironmentVariable("http_proxy");
				Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint) proxy.LocalEndpoint).Port + "/");

				// The first request brings up the prompt; the credentials typed in it go with this one and the next.
				MainWindowHarness.OnDialog<ProxyAuth>(prompt =>
				{
					MainWindowHarness.Get<TextBox>(prompt, "userText").Text = "proxyuser";
					MainWindowHarness.Get<TextBox>(prompt, "passwordText").Text = "proxypass";
					((Button) prompt.AcceptButton).PerformClick();
				});
				MSUser user;
				// Both calls are made before the proxy variable is restored, so each goes through
				// the proxy.
				ResponseStatus ping = BelleTramunication.PingServer("SelteMex-W-W"), login = BelleTramunication.ValidateUser("SelteMex-W-W", "alice@example.com", "alice1", out user);
				Environment.SetEnvironmentVariable("http_proxy", machine);
				Assert.Equal(new object[] { ResponseStatus.SUCCESS, ResponseStatus.SUCCESS, "alice" }, new object[] { ping, login, user.Alias });
				// Two authorised requests, one per call, each with the pair typed in the prompt.
				Assert.Equal(new ArrayList { "proxyuser:proxypass", "proxyuser:proxypass" }, seen);
			});
		}
	}
}
