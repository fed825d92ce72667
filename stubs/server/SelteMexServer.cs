// Stand-in for the product's web service, for running the client on this machine.
// An HttpListener on http://127.0.0.1:<port>/ answering the form POSTs that
// BelleTra/BelleTramunication.cs sends, with the XML its response parsers read. Every
// answer is computed from the seed files in stubs/data (catalogue.xml, community.xml,
// service.xml) and from what clients send. The calls that change something are appended to
// changes.log in the state directory and replayed on top of the seed at the next start.
// Failures are HTTP error statuses: 401 bad login, 403 not the user's library, 404 unknown
// endpoint/user/track, 400 malformed input.
// Start: mono SelteMexServer.exe <port> [data directory, default stubs/data]
//        [state directory, default SelteMexServer in the user's local application data]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace SelteMexServer
{
    class Track
    {
        public long Id, AlbumId, ArtistId;
        public string Name, Album, Artist, Clip;
        public int Year, Duration;
        public bool Orphan;
        public Dictionary<string, int> Tags = new Dictionary<string, int>();
    }

    class User
    {
        public long Id, LastActivity, NowPlaying = -1;
        public string Name, Password, Alias, Country, Email, Aim;
        public bool Share, NowVisible;
    }

    class Play { public long User, Track, Begin, End; public bool Visible; }
    class Contact { public long From, To; public string Status, Message; }
    class Library { public long Id, Owner; public Dictionary<long, string> Tracks = new Dictionary<long, string>(); }
    class HttpError : Exception { public int Code; public HttpError(int code) { Code = code; } }

    class Req
    {
        public User User;
        Dictionary<string, List<string>> form = new Dictionary<string, List<string>>();
        public Req(string body)
        {
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0) continue;
                string k = HttpUtility.UrlDecode(pair.Substring(0, eq), Service.Cp1252);
                if (!form.ContainsKey(k)) form[k] = new List<string>();
                form[k].Add(HttpUtility.UrlDecode(pair.Substring(eq + 1), Service.Cp1252));
            }
        }
        public List<string> All(string k) { return form.ContainsKey(k) ? form[k] : new List<string>(); }
        public string One(string k) { return All(k).FirstOrDefault(); }
        public long Long(string k) { string v = One(k); if (v == null) throw new HttpError(400); return long.Parse(v); }
        public int Int(string k, int def) { string v = One(k); return v == null ? def : int.Parse(v); }
        public List<long> Ids(string k) { return All(k).Select(long.Parse).ToList(); }
        public bool Flag(string k) { return One(k) == "true"; }
    }

    class Service
    {
        public static readonly Encoding Cp1252 = Encoding.GetEncoding(1252);
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        const long OrphanBase = 1000000000L;
        static readonly HashSet<string> Kept = new HashSet<string> { "user/match/tracks", "user/library/new", "user/library/add",
            "user/library/clear", "user/track/played", "user/upload/playlist", "user/tag/tracks", "user/contacts/request",
            "user/contacts/accept", "user/contacts/deny", "user/contacts/remove", "user/influences/add", "user/influences/remove" };
        string baseUrl, state;
        Dictionary<long, Track> tracks = new Dictionary<long, Track>();
        Dictionary<string, Track> byName = new Dictionary<string, Track>();
        Dictionary<string, long> artistIds = new Dictionary<string, long>(), albumIds = new Dictionary<string, long>();
        Dictionary<long, string> orphanKeys = new Dictionary<long, string>();
        Dictionary<long, User> users = new Dictionary<long, User>();
        List<Play> plays = new List<Play>();
        List<Contact> contacts = new List<Contact>();
        HashSet<Tuple<long, long>> influences = new HashSet<Tuple<long, long>>();
        Dictionary<Tuple<long, long>, List<string>> personalTags = new Dictionary<Tuple<long, long>, List<string>>();
        Dictionary<string, int> tagIds = new Dictionary<string, int>();
        Dictionary<long, Library> libraries = new Dictionary<long, Library>();
        List<Tuple<long, string, string>> playlists = new List<Tuple<long, string, string>>();
        Dictionary<string, string> versions = new Dictionary<string, string>();
        List<KeyValuePair<string, string>> urls = new List<KeyValuePair<string, string>>();
        Dictionary<string, Func<Req, string>> handlers;
        long nextLibrary = 7001;
        Random random = new Random();

        static long Now { get { return Ms(DateTime.UtcNow); } }
        static long Ms(DateTime t) { return (long)(t.ToUniversalTime() - Epoch).TotalMilliseconds; }

        public Service(string dir, string state, string baseUrl)
        {
            this.baseUrl = baseUrl;
            this.state = state;
            foreach (XmlElement e in Load(dir, "catalogue.xml").SelectNodes("//Track"))
            {
                if (e.GetAttribute("Id") == "") continue; // known to the players only
                Track t = new Track { Id = long.Parse(e.GetAttribute("Id")), AlbumId = long.Parse(e.GetAttribute("AlbumId")),
                    ArtistId = long.Parse(e.GetAttribute("ArtistId")), Name = e.GetAttribute("Name"), Album = e.GetAttribute("Album"),
                    Artist = e.GetAttribute("Artist"), Clip = e.GetAttribute("Clip"), Year = int.Parse(e.GetAttribute("Year")),
                    Duration = int.Parse(e.GetAttribute("Duration")) };
                foreach (string tag in e.GetAttribute("Tags").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] p = tag.Split(':');
                    t.Tags[p[0]] = int.Parse(p[1]);
                    TagId(p[0]);
                }
                tracks[t.Id] = t;
                artistIds[Norm(t.Artist)] = t.ArtistId;
                albumIds[Norm(t.Artist) + "|" + Norm(t.Album)] = t.AlbumId;
                byName[Norm(t.Artist) + "|" + Norm(t.Album) + "|" + Norm(t.Name)] = t;
                if (!byName.ContainsKey(Norm(t.Artist) + "||" + Norm(t.Name))) byName[Norm(t.Artist) + "||" + Norm(t.Name)] = t;
            }
            XmlDocument c = Load(dir, "community.xml");
            foreach (XmlElement e in c.SelectNodes("//User"))
                users[long.Parse(e.GetAttribute("Id"))] = new User { Id = long.Parse(e.GetAttribute("Id")), Name = e.GetAttribute("Name"),
                    Password = e.GetAttribute("Password"), Alias = e.GetAttribute("Alias"), Country = e.GetAttribute("Country"),
                    Email = e.GetAttribute("Email"), Aim = e.GetAttribute("Aim"), Share = e.GetAttribute("Share") == "true" };
            foreach (XmlElement e in c.SelectNodes("//Contact"))
                contacts.Add(new Contact { From = long.Parse(e.GetAttribute("From")), To = long.Parse(e.GetAttribute("To")),
                    Status = e.GetAttribute("Status"), Message = e.GetAttribute("Message") });
            foreach (XmlElement e in c.SelectNodes("//Influence"))
                influences.Add(Tuple.Create(long.Parse(e.GetAttribute("User")), long.Parse(e.GetAttribute("Of"))));
            foreach (XmlElement e in c.SelectNodes("//Play"))
            {
                Play p = new Play { User = long.Parse(e.GetAttribute("User")), Track = long.Parse(e.GetAttribute("Track")),
                    Begin = Ms(XmlConvert.ToDateTime(e.GetAttribute("Begin"), XmlDateTimeSerializationMode.Utc)), Visible = e.GetAttribute("Visible") != "false" };
                p.End = p.Begin + tracks[p.Track].Duration * 1000L;
                plays.Add(p);
                users[p.User].LastActivity = Math.Max(users[p.User].LastActivity, p.End);
            }
            foreach (XmlElement e in c.SelectNodes("//Tag"))
            {
                List<string> set = PersonalTags(long.Parse(e.GetAttribute("User")), long.Parse(e.GetAttribute("Track")));
                set.Add(e.GetAttribute("Name"));
                TagId(e.GetAttribute("Name"));
            }
            XmlDocument s = Load(dir, "service.xml");
            foreach (XmlElement e in s.SelectNodes("//Version")) versions[e.GetAttribute("Product")] = e.InnerText.Trim();
            foreach (XmlElement e in s.SelectNodes("//Urls/*")) urls.Add(new KeyValuePair<string, string>(e.Name, e.InnerText.Trim().Replace("{base}", baseUrl)));

            handlers = new Dictionary<string, Func<Req, string>>
            {
                { "ping", r => null },
                { "user/validate", r => "<UserList>" + UserXml(r.User) + "</UserList>" },
                { "client/version", ClientVersion },
                { "urls", r => "<Urls>" + string.Concat(urls.Select(u => El(u.Key, u.Value))) + "</Urls>" },
                { "random/tracks", RandomTracks },
                { "user/match/tracks", r => TrackList(r.All("name").Select(Resolve)) },
                { "user/library/new", NewLibrary },
                { "user/library/add", AddToLibrary },
                { "user/library/clear", r => { OwnLibrary(r).Tracks.Clear(); return null; } },
                { "user/library/recommend/tracks2", ApplyRules },
                { "user/library/playlists", GeneratePlaylists },
                { "user/library/top/tags", TopTags },
                { "user/library/lookup/tracks/bytag", TracksByTag },
                { "user/track/playing", StartPlay },
                { "user/track/played", StopPlay },
                { "user/upload/playlist", UploadPlaylist },
                { "user/history/recommend/tracks", HistoryRecommendations },
                { "recommend/tracks", TrackRecommendations },
                { "lookup/track/tags", r => TagList(CommunityTags(r.Long("id"))) },
                { "user/lookup/track/tags", r => "<TagList>" + string.Concat(PersonalTags(r.User.Id, r.Long("id")).Select(PersonalTagXml)) + "</TagList>" },
                { "user/lookup/track/taglists", r => "<TagListList>" + string.Concat(r.Ids("id").Select(id => "<TagList TrackId=\"" + id + "\">" +
                    string.Concat(PersonalTags(r.User.Id, id).Select(PersonalTagXml)) + "</TagList>")) + "</TagListList>" },
                { "user/tag/tracks", SetTrackTags },
                { "user/contacts/list", ContactList },
                { "user/contacts/request", RequestContacts },
                { "user/contacts/accept", r => AnswerRequests(r, "accepted") },
                { "user/contacts/deny", r => AnswerRequests(r, "denied") },
                { "user/contacts/remove", RemoveContacts },
                { "user/influences/list", r => UserList(influences.Where(i => i.Item1 == r.User.Id).Select(i => users[i.Item2])) },
                { "user/influences/add", r => { foreach (long id in OtherUsers(r)) influences.Add(Tuple.Create(r.User.Id, id)); return null; } },
                { "user/influences/remove", r => { foreach (long id in OtherUsers(r)) if (!influences.Remove(Tuple.Create(r.User.Id, id))) throw new HttpError(404); return null; } },
                { "lookup/users", LookupUsers },
                { "listening/tracks", ListeningToTracks },
                { "listening/history/user", UserHistory },
                { "listening/history/track", TrackHistory },
            };
            if (File.Exists(state))
                foreach (string line in File.ReadAllLines(state, Cp1252))
                {
                    int sp = line.IndexOf(' ');
                    Req r = new Req(line.Substring(sp + 1));
                    r.User = users.Values.First(u => u.Name == r.One("username"));
                    handlers[line.Substring(0, sp)](r);
                }
        }

        static XmlDocument Load(string dir, string file) { XmlDocument d = new XmlDocument(); d.Load(Path.Combine(dir, file)); return d; }

        public void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/'), body = "";
            int code = 200;
            try
            {
                Func<Req, string> handler;
                if (ctx.Request.HttpMethod != "POST" || !handlers.TryGetValue(path, out handler)) throw new HttpError(404);
                string form;
                using (StreamReader rd = new StreamReader(ctx.Request.InputStream, Cp1252)) form = rd.ReadToEnd();
                Req r = new Req(form);
                lock (this)
                {
                    if (path.StartsWith("user/"))
                    {
                        r.User = users.Values.FirstOrDefault(u => u.Name == r.One("username") && u.Password == r.One("password"));
                        if (r.User == null) throw new HttpError(401);
                        r.User.LastActivity = Now;
                    }
                    body = handler(r) ?? "";
                    if (Kept.Contains(path)) File.AppendAllText(state, path + " " + form + "\n", Cp1252);
                }
            }
            catch (HttpError e) { code = e.Code; }
            catch (Exception e) { code = 400; Console.Error.WriteLine(e.Message); }
            Console.WriteLine(code + " " + path);
            byte[] bytes = Encoding.ASCII.GetBytes(body);
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = body.StartsWith("<") ? "text/xml" : "text/plain";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        // ---- XML writers: ASCII only, other characters as character references ----
        static string X(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < (s ?? "").Length; i++)
            {
                char ch = s[i];
                if (ch == '&') b.Append("&amp;"); else if (ch == '<') b.Append("&lt;"); else if (ch == '>') b.Append("&gt;");
                else if (ch == '"') b.Append("&quot;");
                else if (char.IsHighSurrogate(ch) && i + 1 < s.Length) b.Append("&#" + char.ConvertToUtf32(ch, s[++i]) + ";");
                else if (ch > 126) b.Append("&#" + (int)ch + ";");
                else b.Append(ch);
            }
            return b.ToString();
        }
        static string El(string name, object value) { return "<" + name + ">" + X(value.ToString()) + "</" + name + ">"; }
        string Url(string key) { return urls.FirstOrDefault(u => u.Key == key).Value ?? baseUrl; }

        string TrackXml(Track t)
        {
            if (t == null) return "<SimpleTrack/>";
            return "<SimpleTrack TrackId=\"" + t.Id + "\" AlbumId=\"" + t.AlbumId + "\" ArtistId=\"" + t.ArtistId + "\">" + El("TrackName", t.Name) +
                El("AlbumName", t.Album) + El("ArtistName", t.Artist) +
                (t.Orphan ? "" : El("URI", Url("DetailTrackUrl") + t.Id) + El("WmaClipURI", baseUrl + t.Clip)) + "</SimpleTrack>";
        }
        string TrackList(IEnumerable<Track> list) { return "<SimpleTrackList>" + string.Concat(list.Select(TrackXml)) + "</SimpleTrackList>"; }

        bool Online(User u) { return u.NowPlaying >= 0 || Now - u.LastActivity < 15 * 60000; }
        string UserXml(User u)
        {
            return "<User UserId=\"" + u.Id + "\">" + El("Alias", u.Alias) + El("Country", u.Country) + El("URI", Url("UserProfileUrl") + u.Alias + "/") +
                El("ShareProfile", u.Share ? "true" : "false") + El("Status", Online(u) ? "online" : "offline") + El("LastActivity", u.LastActivity) + "</User>";
        }
        string UserList(IEnumerable<User> list) { return "<UserList>" + string.Concat(list.Where(u => u.Share).Select(UserXml)) + "</UserList>"; }

        int TagId(string name) { if (!tagIds.ContainsKey(name)) tagIds[name] = tagIds.Count + 1; return tagIds[name]; }
        string PersonalTagXml(string name) { return "<Tag TagName=\"" + X(name) + "\">" + El("URI", Url("TagUrl") + HttpUtility.UrlEncode(name)) + "</Tag>"; }
        // Community tags with their counts, ordered by count; Group scales the counts to 0..4.
        string TagList(IEnumerable<KeyValuePair<string, int>> counts)
        {
            var list = counts.OrderByDescending(c => c.Value).ThenBy(c => c.Key, StringComparer.Ordinal).ToList();
            int max = list.Count > 0 ? list[0].Value : 1;
            return "<TagList>" + string.Concat(list.Select(c => "<Tag TagId=\"" + TagId(c.Key) + "\" TagName=\"" + X(c.Key) + "\">" +
                El("TrackOccurrences", c.Value) + El("URI", Url("TagUrl") + HttpUtility.UrlEncode(c.Key)) + El("Group", 4 * c.Value / max) + "</Tag>")) + "</TagList>";
        }

        // ---- tags ----
        List<string> PersonalTags(long user, long track)
        {
            var key = Tuple.Create(user, track);
            if (!personalTags.ContainsKey(key)) personalTags[key] = new List<string>();
            return personalTags[key];
        }
        // The seeded tags of a track plus one for every user who gave it the same personal tag.
        Dictionary<string, int> CommunityTags(long track)
        {
            Track t;
            var counts = tracks.TryGetValue(track, out t) ? new Dictionary<string, int>(t.Tags) : new Dictionary<string, int>();
            foreach (var p in personalTags.Where(p => p.Key.Item2 == track))
                foreach (string name in p.Value) counts[name] = (counts.ContainsKey(name) ? counts[name] : 0) + 1;
            return counts;
        }

        string SetTrackTags(Req r)
        {
            List<string> names = r.All("tag").Where(n => n.Trim() != "").Select(n => n.Trim()).Distinct().ToList();
            foreach (long id in r.Ids("id"))
            {
                personalTags[Tuple.Create(r.User.Id, id)] = new List<string>(names);
                names.ForEach(n => TagId(n));
            }
            return null;
        }

        // ---- catalogue ----
        static string Norm(string s)
        {
            StringBuilder b = new StringBuilder();
            foreach (char ch in (s ?? "").ToLowerInvariant()) b.Append(char.IsLetterOrDigit(ch) ? ch : ' ');
            string n = string.Join(" ", b.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            return n.StartsWith("the ") ? n.Substring(4) : n;
        }

        // A stable id of 1000000000 and up for a name the catalogue does not know.
        long OrphanId(string key)
        {
            uint h = 2166136261;
            foreach (byte ch in Encoding.UTF8.GetBytes(key)) { h ^= ch; h *= 16777619; }
            long id = OrphanBase + h % OrphanBase;
            string known;
            while (orphanKeys.TryGetValue(id, out known) && known != key) id++;
            orphanKeys[id] = key;
            return id;
        }

        // "artist|album|track" to a catalogue track (artist, album and name, or artist and name),
        // or to an orphan track that keeps the given names.
        Track Resolve(string name)
        {
            string[] p = (name + "||").Split('|');
            string a = Norm(p[0]), b = Norm(p[1]), n = Norm(p[2]);
            if (n == "") return null;
            Track t;
            if (byName.TryGetValue(a + "|" + b + "|" + n, out t) || byName.TryGetValue(a + "||" + n, out t)) return t;
            long id = OrphanId("track|" + a + "|" + b + "|" + n);
            if (!tracks.TryGetValue(id, out t))
            {
                long artist, album;
                if (!artistIds.TryGetValue(a, out artist)) artist = OrphanId("artist|" + a);
                if (!albumIds.TryGetValue(a + "|" + b, out album)) album = OrphanId("album|" + a + "|" + b);
                Track known = tracks.Values.FirstOrDefault(k => k.ArtistId == artist && !k.Orphan);
                tracks[id] = t = new Track { Id = id, ArtistId = artist, AlbumId = album, Orphan = true, Name = p[2].Trim(),
                    Artist = known != null ? known.Artist : p[0].Trim(), Album = p[1].Trim() };
            }
            return t;
        }

        Track Known(long id) { Track t; if (!tracks.TryGetValue(id, out t)) throw new HttpError(404); return t; }
        IEnumerable<Track> Catalogue() { return tracks.Values.Where(t => !t.Orphan).OrderBy(t => t.Id); }

        string ClientVersion(Req r)
        {
            string v;
            if (!versions.TryGetValue(r.One("product") ?? "", out v)) throw new HttpError(404);
            return v;
        }

        string RandomTracks(Req r)
        {
            List<Track> all = Catalogue().ToList();
            return TrackList(all.OrderBy(t => random.Next()).Take(r.Int("num", 1)));
        }

        // ---- libraries ----
        string NewLibrary(Req r)
        {
            Library l = new Library { Id = nextLibrary++, Owner = r.User.Id };
            libraries[l.Id] = l;
            return "<UserLibrary LibraryId=\"" + l.Id + "\"/>";
        }

        Library OwnLibrary(Req r)
        {
            Library l;
            if (!libraries.TryGetValue(r.Long("libraryId"), out l)) throw new HttpError(404);
            if (l.Owner != r.User.Id) throw new HttpError(403);
            return l;
        }

        string AddToLibrary(Req r)
        {
            Library l = OwnLibrary(r);
            List<string> entries = r.All("trackId");
            if (entries.Count == 0) throw new HttpError(400);
            foreach (string e in entries) l.Tracks[long.Parse(e.Split('|')[0])] = e; // id|playCount|lastPlayed|rating
            return null;
        }

        List<Track> LibraryTracks(Library l) { return l.Tracks.Keys.Where(tracks.ContainsKey).Select(id => tracks[id]).OrderBy(t => t.Id).ToList(); }

        string TopTags(Req r)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (Track t in LibraryTracks(OwnLibrary(r)))
                foreach (string name in CommunityTags(t.Id).Keys) counts[name] = (counts.ContainsKey(name) ? counts[name] : 0) + 1;
            return TagList(counts.OrderByDescending(c => c.Value).ThenBy(c => c.Key, StringComparer.Ordinal).Take(r.Int("num", 20)));
        }

        string TracksByTag(Req r)
        {
            string tag = r.One("tag") ?? "";
            return TrackList(LibraryTracks(OwnLibrary(r)).Select(t => new { t, n = CommunityTags(t.Id).Where(c => c.Key == tag).Sum(c => c.Value) })
                .Where(x => x.n > 0).OrderByDescending(x => x.n).ThenBy(x => x.t.Id).Select(x => x.t).Take(r.Int("num", 20)));
        }

        // ---- similarity: co-listening (users who played both), shared community tags, same artist, same album ----
        Dictionary<long, HashSet<long>> Listeners()
        {
            Dictionary<long, HashSet<long>> map = new Dictionary<long, HashSet<long>>();
            foreach (Play p in plays)
            {
                if (!map.ContainsKey(p.Track)) map[p.Track] = new HashSet<long>();
                map[p.Track].Add(p.User);
            }
            return map;
        }

        int Similarity(Track a, Track b, Dictionary<long, HashSet<long>> listeners)
        {
            HashSet<long> la, lb;
            int co = listeners.TryGetValue(a.Id, out la) && listeners.TryGetValue(b.Id, out lb) ? la.Count(lb.Contains) : 0;
            int tags = CommunityTags(a.Id).Keys.Intersect(CommunityTags(b.Id).Keys).Count();
            return 3 * co + 2 * tags + (a.ArtistId == b.ArtistId ? 2 : 0) + (a.AlbumId == b.AlbumId ? 1 : 0);
        }

        // Candidates ordered by weighted similarity to the seeds; the seeds and unrelated tracks are left out.
        List<Track> Rank(Dictionary<long, int> seeds, IEnumerable<Track> candidates)
        {
            var listeners = Listeners();
            List<Track> seedTracks = seeds.Keys.Where(tracks.ContainsKey).Select(id => tracks[id]).ToList();
            return candidates.Where(c => !seeds.ContainsKey(c.Id))
                .Select(c => new { c, s = seedTracks.Sum(t => seeds[t.Id] * Similarity(t, c, listeners)) })
                .Where(x => x.s > 0).OrderByDescending(x => x.s).ThenBy(x => x.c.Id).Select(x => x.c).ToList();
        }

        // filter "UserLibrary,<True keeps only|False leaves out>,0|<libraryId>"
        IEnumerable<Track> Filtered(Req r)
        {
            string f = r.One("filter");
            if (f == null) return Catalogue();
            string[] p = f.Split('|');
            Library l;
            HashSet<long> ids = p.Length > 1 && libraries.TryGetValue(long.Parse(p[1]), out l) ? new HashSet<long>(l.Tracks.Keys) : new HashSet<long>();
            bool keep = p[0].Split(',').Length > 1 && p[0].Split(',')[1].Trim().ToLower() == "true";
            return Catalogue().Where(t => ids.Contains(t.Id) == keep);
        }

        string TrackRecommendations(Req r)
        {
            List<long> ids = r.Ids("id");
            if (ids.Count == 0) throw new HttpError(400);
            return TrackList(Rank(ids.Distinct().ToDictionary(id => id, id => 1), Filtered(r)).Take(r.Int("max", 10)));
        }

        // Weighted by recency over the user's last plays; recently played tracks are not recommended.
        string HistoryRecommendations(Req r)
        {
            List<long> recent = plays.Where(p => p.User == r.User.Id).OrderByDescending(p => p.Begin).Select(p => p.Track).ToList();
            if (r.User.NowPlaying >= 0) recent.Insert(0, r.User.NowPlaying);
            List<long> last = recent.Distinct().Take(5).ToList();
            Dictionary<long, int> seeds = last.Select((id, i) => new { id, w = 5 - i }).ToDictionary(x => x.id, x => x.w);
            HashSet<long> played = new HashSet<long>(recent.Take(20));
            return TrackList(Rank(seeds, Filtered(r).Where(t => !played.Contains(t.Id))).Take(r.Int("max", 10)));
        }

        // Playlist builder rules "<Sense>|<Position>|<Subject>|<Relation>|<Value>" over the library.
        string ApplyRules(Req r)
        {
            List<string> rules = r.All("rule");
            if (rules.Count == 0) throw new HttpError(400);
            List<Track> candidates = r.Flag("inLibrary") ? LibraryTracks(OwnLibrary(r)) : Catalogue().ToList();
            int max = r.Int("max", 50);
            List<Track> chosen = new List<Track>();
            HashSet<long> excluded = new HashSet<long>();
            List<Func<Track, bool>> years = new List<Func<Track, bool>>();
            bool anyPositive = false;
            foreach (string rule in rules)
            {
                string[] p = rule.Split(new[] { '|' }, 5);
                if (p.Length < 5) throw new HttpError(400);
                bool sense = p[0].Trim().ToLower() == "true";
                string subject = p[2].ToLower(), relation = p[3].ToLower(), value = p[4].Trim();
                if (subject.Contains("year"))
                {
                    int y = int.Parse(value);
                    Func<Track, bool> test = relation.Contains("after") || relation.Contains("greater") ? (Func<Track, bool>)(t => t.Year >= y)
                        : relation.Contains("before") || relation.Contains("less") ? (Func<Track, bool>)(t => t.Year <= y) : t => t.Year == y;
                    years.Add(sense ? test : t => !test(t));
                    continue;
                }
                List<Track> matched;
                if (subject.Contains("tag"))
                {
                    Func<Track, bool> tagged = t => subject.Contains("personal") ? PersonalTags(r.User.Id, t.Id).Contains(value) : CommunityTags(t.Id).ContainsKey(value);
                    HashSet<long> artists = new HashSet<long>(tracks.Values.Where(tagged).Select(t => t.ArtistId));
                    matched = candidates.Where(t => subject.Contains("artist") ? artists.Contains(t.ArtistId) : tagged(t)).ToList();
                }
                else
                {
                    long id = long.Parse(value);
                    List<Track> items = tracks.Values.Where(t => subject.Contains("artist") ? t.ArtistId == id : subject.Contains("album") ? t.AlbumId == id : t.Id == id).ToList();
                    matched = relation.Contains("similar") || relation.Contains("like")
                        ? Rank(items.ToDictionary(t => t.Id, t => 1), candidates).Take(max).ToList()
                        : candidates.Where(c => items.Any(t => t.Id == c.Id)).ToList();
                }
                if (sense) { anyPositive = true; chosen.AddRange(matched); }
                else excluded.UnionWith(matched.Select(t => t.Id));
            }
            if (!anyPositive) chosen = candidates;
            return TrackList(chosen.Distinct().Where(t => !excluded.Contains(t.Id) && years.All(y => y(t))).Take(max));
        }

        // num playlists of up to max library tracks: each starts at an unused track, preferring an
        // artist not used yet, and grows with the unused tracks most similar to it.
        string GeneratePlaylists(Req r)
        {
            List<Track> library = LibraryTracks(OwnLibrary(r));
            int num = r.Int("num", 1), max = r.Int("max", 10);
            HashSet<long> used = new HashSet<long>(), artists = new HashSet<long>();
            StringBuilder b = new StringBuilder("<SimpleTrackListList>");
            for (int i = 0; i < num; i++)
            {
                Track seed = library.FirstOrDefault(t => !used.Contains(t.Id) && !artists.Contains(t.ArtistId)) ?? library.FirstOrDefault(t => !used.Contains(t.Id));
                if (seed == null) break;
                List<Track> list = new List<Track> { seed };
                list.AddRange(Rank(new Dictionary<long, int> { { seed.Id, 1 } }, library.Where(t => !used.Contains(t.Id))).Take(max - 1));
                list.ForEach(t => used.Add(t.Id));
                artists.Add(seed.ArtistId);
                b.Append(TrackList(list));
            }
            return b.Append("</SimpleTrackListList>").ToString();
        }

        // ---- plays ----
        string StartPlay(Req r)
        {
            r.User.NowPlaying = Known(r.Long("trackId")).Id;
            r.User.NowVisible = r.One("isVisible") != "false";
            return null;
        }

        string StopPlay(Req r)
        {
            Track t = Known(r.Long("trackId"));
            long start = r.Long("startTime"), end = r.Long("endTime");
            plays.Add(new Play { User = r.User.Id, Track = t.Id, Begin = start, End = end > start ? end : start, Visible = r.One("isVisible") != "false" });
            r.User.NowPlaying = -1;
            return null;
        }

        string UploadPlaylist(Req r)
        {
            string xspf = r.One("playlist");
            if (string.IsNullOrEmpty(xspf)) throw new HttpError(400);
            int a = xspf.IndexOf("<title>"), z = xspf.IndexOf("</title>");
            playlists.Add(Tuple.Create(r.User.Id, a >= 0 && z > a ? xspf.Substring(a + 7, z - a - 7) : "", xspf));
            return null;
        }

        // ---- community ----
        List<long> OtherUsers(Req r)
        {
            List<long> ids = r.Ids("userId");
            if (ids.Count == 0 || ids.Contains(r.User.Id)) throw new HttpError(400);
            if (!ids.All(users.ContainsKey)) throw new HttpError(404);
            return ids;
        }

        Contact Between(long a, long b) { return contacts.FirstOrDefault(c => (c.From == a && c.To == b) || (c.From == b && c.To == a)); }

        // pending: this user asked and waits; requested: the other user asked this user.
        string ContactList(Req r)
        {
            long me = r.User.Id;
            StringBuilder b = new StringBuilder("<ContactList>");
            foreach (Contact c in contacts.Where(c => (c.From == me || c.To == me) && !(c.Status == "denied" && c.From != me)))
            {
                User other = users[c.From == me ? c.To : c.From];
                string status = c.Status == "pending" && c.To == me ? "requested" : c.Status;
                b.Append("<Contact UserId=\"" + other.Id + "\">" + El("Status", status) + UserXml(other));
                if (status == "requested" && !string.IsNullOrEmpty(c.Message)) b.Append(El("Message", c.Message));
                if (status == "accepted") b.Append(El("Email", other.Email) + (other.Aim != "" ? El("AIMMessengerAlias", "AIM " + other.Aim) : ""));
                b.Append("</Contact>");
            }
            return b.Append("</ContactList>").ToString();
        }

        string RequestContacts(Req r)
        {
            foreach (long id in OtherUsers(r))
            {
                Contact c = Between(r.User.Id, id);
                if (c == null) contacts.Add(c = new Contact());
                if (c.Status == "pending" && c.From == id) c.Status = "accepted"; // both asked
                else if (c.Status != "accepted") { c.From = r.User.Id; c.To = id; c.Status = "pending"; c.Message = r.One("message"); }
            }
            return null;
        }

        string AnswerRequests(Req r, string answer)
        {
            foreach (long id in OtherUsers(r))
            {
                Contact c = contacts.FirstOrDefault(k => k.From == id && k.To == r.User.Id && k.Status == "pending");
                if (c == null) throw new HttpError(404);
                c.Status = answer;
            }
            return null;
        }

        string RemoveContacts(Req r)
        {
            foreach (long id in OtherUsers(r))
                if (!contacts.Remove(Between(r.User.Id, id))) throw new HttpError(404);
            return null;
        }

        string LookupUsers(Req r)
        {
            HashSet<long> ids = new HashSet<long>(r.Ids("id"));
            HashSet<string> aliases = new HashSet<string>(r.All("alias").Select(a => HttpUtility.UrlDecode(a, Cp1252).ToLowerInvariant()));
            HashSet<string> names = new HashSet<string>(r.All("username").Select(n => n.ToLowerInvariant()));
            if (ids.Count + aliases.Count + names.Count == 0) throw new HttpError(400);
            return UserList(users.Values.Where(u => ids.Contains(u.Id) || aliases.Contains(u.Alias.ToLowerInvariant()) || names.Contains(u.Name.ToLowerInvariant())));
        }

        string ListeningToTracks(Req r)
        {
            HashSet<long> ids = new HashSet<long>(r.Ids("id"));
            if (ids.Count == 0) throw new HttpError(400);
            return UserList(users.Values.Where(u => (u.NowVisible && ids.Contains(u.NowPlaying)) || plays.Any(p => p.User == u.Id && p.Visible && ids.Contains(p.Track))));
        }

        string UserHistory(Req r)
        {
            User u;
            if (!users.TryGetValue(r.Long("id"), out u)) throw new HttpError(404);
            IEnumerable<Play> mine = plays.Where(p => p.User == u.Id && p.Visible && u.Share).OrderByDescending(p => p.Begin);
            if (r.Flag("unique")) mine = mine.GroupBy(p => p.Track).Select(g => g.First());
            return "<PlayEventList>" + string.Concat(mine.Take(r.Int("num", 10)).Select(p => "<PlayEvent TrackId=\"" + p.Track + "\" UserId=\"" + u.Id + "\">" +
                El("BeginTime", p.Begin) + El("EndTime", p.End) + TrackXml(tracks[p.Track]) + (r.Flag("lookupUsers") ? UserXml(u) : "") + "</PlayEvent>")) + "</PlayEventList>";
        }

        string TrackHistory(Req r)
        {
            long id = Known(r.Long("id")).Id;
            IEnumerable<Play> now = users.Values.Where(u => u.NowVisible && u.NowPlaying == id).Select(u => new Play { User = u.Id, Track = id, Begin = u.LastActivity, End = u.LastActivity });
            return "<PlayEventList>" + string.Concat(now.Concat(plays.Where(p => p.Track == id && p.Visible)).OrderByDescending(p => p.Begin).Take(r.Int("num", 10)).Select(p =>
                "<PlayEvent TrackId=\"" + p.Track + "\" UserId=\"" + p.User + "\">" + El("BeginTime", p.Begin) + El("EndTime", p.End) + "</PlayEvent>")) + "</PlayEventList>";
        }

        static void Main(string[] args)
        {
            if (args.Length < 1) { Console.Error.WriteLine("usage: mono SelteMexServer.exe <port> [data directory] [state directory]"); Environment.Exit(2); }
            string url = "http://127.0.0.1:" + int.Parse(args[0]) + "/";
            string state = args.Length > 2 ? args[2] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelteMexServer");
            Directory.CreateDirectory(state);
            Service service = new Service(args.Length > 1 ? args[1] : Path.Combine("stubs", "data"), Path.Combine(state, "changes.log"), url);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.WriteLine("listening on " + url);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(o => service.Handle(ctx));
            }
        }
    }
}
