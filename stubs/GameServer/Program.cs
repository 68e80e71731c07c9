// Stands in for the game's web server (the API under /api/tennistour/ that Server.cs and JsonRequest
// reach) and for its static-file hosts (the Downloader's promos, rating, min versions, exhibition
// events, tours, config, players and language databases). It listens on 127.0.0.1 only, keeps
// players and what they post in memory (or in the JSON file given with --data), gives out numeric
// player ids and answers each request from what it holds. Replies are JSON with an "error" key only
// on failure; number-like values go out as strings, as the client reads them with (string) casts.
// Purchase checks always answer unverified.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Runs a single-threaded HTTP loop: Main reads options, loads or seeds the in-memory JSON store,
/// then passes each request to Handle, turning any exception into a 500 serverError reply. Handle
/// serves paths outside the API base as files found by name under the files and assets folders,
/// parses POST bodies and routes the rest through Api. When a data file is given, the whole store
/// is rewritten after each API reply. Api dispatches on the segments after player/ and its numeric
/// id, changing the shared db that Auth and the event, tour and board helpers also read. All times
/// are UTC Unix seconds, and weeks are ISO weeks.
/// </summary>
static class Program
{
	const string ApiBase = "/api/tennistour/";

	// Auth method -> the body key that carries that method's id.
	static readonly Dictionary<string, string> IdKeys = new Dictionary<string, string> {
		["device"] = "deviceId", ["facebook"] = "facebookId", ["google"] = "googleId",
		["gamecenter"] = "gameCenterId", ["garteno"] = "login" };

	static JsonObject db;
	static string dataFile, filesDir, assetsDir;

	static void Main(string[] args)
	{
		int port = 8089;
		string repo = FindRepo();
		filesDir = Path.Combine(repo, "stubs", "GameServer", "files");
		assetsDir = Path.Combine(repo, "src", "StreamingAssets");
		for (int i = 0; i < args.Length; i += 2)
		{
			string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("missing value for " + args[i]);
			switch (args[i])
			{
				case "--port": port = int.Parse(value); break;
				case "--data": dataFile = value; break;
				case "--files": filesDir = value; break;
				case "--assets": assetsDir = value; break;
				default: throw new ArgumentException("unknown option " + args[i] + " (use --port, --data, --files, --assets)");
			}
		}
		db = dataFile != null && File.Exists(dataFile) ? JsonNode.Parse(File.ReadAllText(dataFile)).AsObject() : new JsonObject();
		db["nextId"] ??= 1;
		db["players"] ??= new JsonObject();
		db["eventResults"] ??= new JsonObject();
		db["push"] ??= new JsonObject();

		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (files: " + filesDir + ", assets: " + assetsDir + ")");
		while (true)
		{
			var ctx = listener.GetContext();
			try { Handle(ctx); }
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				try { SendJson(ctx, 500, Error("serverError")); } catch (Exception) { }
			}
		}
	}

	static string FindRepo()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
		return Directory.GetCurrentDirectory();
	}

	static void Handle(HttpListenerContext ctx)
	{
		var req = ctx.Request;
		string path = req.Url.AbsolutePath;
		Console.WriteLine(req.HttpMethod + " " + req.Url.PathAndQuery);
		// Before login the client's per-player URLs are empty, so those requests arrive at the root.
		if (path == "/") { SendJson(ctx, 200, Error("notLoggedIn")); return; }
		if (!path.StartsWith(ApiBase)) { ServeFile(ctx, path); return; }

		JsonObject body = null;
		if (req.HttpMethod == "POST")
		{
			using var reader = new StreamReader(req.InputStream, Encoding.UTF8);
			string text = reader.ReadToEnd();
			body = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text).AsObject();
			body.Remove("randomisation");
		}
		JsonNode reply = Api(req.HttpMethod, path.Substring(ApiBase.Length).Trim('/').Split('/'), req.QueryString, body, req.Headers["Content-Language"]);
		SendJson(ctx, reply == null ? 404 : 200, reply ?? Error("notFound"));
		if (dataFile != null) File.WriteAllText(dataFile, db.ToJsonString());
	}

	static JsonNode Api(string method, string[] parts, NameValueCollection query, JsonObject body, string language)
	{
		bool post = method == "POST";
		if (parts[0] == "validation" && post) return new JsonObject { ["status"] = "unverified" };
		if (parts[0] == "notification" && post)
		{
			db["push"][Str(body["userId"]) ?? ""] = body;
			return Ok();
		}
		if (parts[0] != "player" || parts.Length < 2) return null;
		if (!long.TryParse(parts[1], out _))
		{
			switch (parts[1])
			{
				case "auth" when post: return Auth(body, null, false);
				case "registration" when post: return Auth(body, null, true);
				case "passwordreset" when post:
					return FindByLogin("garteno", Str(body["login"])) != null ? new JsonObject { ["sent"] = "true" } : Error("userNameError");
				case "splashUpdates": return new JsonObject();
				case "search":
					string q = (query["q"] ?? "").ToLowerInvariant();
					return new JsonArray(Players().Where(p => q.Length > 0 && new[] { "displayName", "firstName", "lastName", "email" }
						.Any(k => (Str(p[k]) ?? "").ToLowerInvariant().Contains(q))).Select(p => Friend(p, null)).ToArray());
			}
			return null;
		}

		string id = parts[1], rest = string.Join("/", parts.Skip(2));
		var player = db["players"][id] as JsonObject;
		if (rest == "auth" && post) return Auth(body, player, false);
		if (rest == "registration" && post) return Auth(body, player, true);
		if (player == null) return Error("unknownPlayer");
		if (!string.IsNullOrEmpty(language)) player["language"] = language;
		if (post) player["updated"] = Now();
		long since = long.TryParse(query["since"], out long s) ? s : 0;

		switch ((post ? "POST " : "GET ") + rest)
		{
			case "POST name":
				player["firstName"] = Str(body["firstName"]) ?? "";
				player["lastName"] = Str(body["lastName"]) ?? "";
				player["displayName"] = (Str(player["firstName"]) + " " + Str(player["lastName"])).Trim();
				return Ok();
			case "POST coaches": player["coach"] = Str(body["coach"]); return Ok();
			case "POST drinks": player["drinks"] = IntText(body["drinks"]); return Ok();
			case "POST tokens": player["tokens"] = IntText(body["tokens"]); return Ok();
			case "POST wildcards": player["wildcards"] = IntText(body["wildcards"]); return Ok();
			case "POST version": player["currentVersion"] = Str(body["versionAppStore"]); return Ok();
			case "POST tour/selection": player["tourId"] = Str(body["tourId"]); return Ok();
			case "POST tour/reset": player["tournaments"] = new JsonObject(); return Ok();
			case "POST progress": player["progress"] = body; return Ok();
			case "POST avatar": player["avatar"] = body; return Ok();
			case "GET avatar": return player["avatar"]?.DeepClone() ?? Error("noAvatar");
			case "POST friends/request":
				player["friendships"][Str(body["friendId"]) ?? ""] = Str(body["status"]);
				return Ok();
			case "GET friends":
				return new JsonArray(Following(player).Select(kv => kv.Key).Union(player["friendships"].AsObject().Select(kv => kv.Key))
					.Select(Find).Where(f => f != null).Select(f => Friend(f, player)).ToArray());
			case "GET friends/requests":
				string me = Str(player["playerId"]);
				return new JsonArray(Players().Where(p => p["friendships"][me] != null && player["friendships"][Str(p["playerId"])] == null)
					.Select(p => { var f = Friend(p, player); f["friendshipStatus"] = Str(p["friendships"][me]); return f; }).ToArray());
			case "GET following":
				return new JsonArray(Following(player).Select(kv => (kv, friend: Find(kv.Key))).Where(x => x.friend != null
					&& Math.Max(Long(x.kv.Value), Long(x.friend["updated"])) >= since).Select(x => Friend(x.friend, player)).ToArray());
			case "POST follow":
				// The game's own service ("garteno") sends player ids; the others their services' ids.
				string service = Str(body["service"]);
				var followed = (body["serviceIds"] as JsonArray ?? new JsonArray()).Select(n => service == "garteno" ? Find(Str(n)) : FindByLogin(service, Str(n)))
					.Where(f => f != null && f != player).Distinct().ToList();
				foreach (var f in followed) player["following"][Str(f["playerId"])] = Now();
				return new JsonArray(followed.Select(f => Friend(f, player)).ToArray());
			case "GET trophies":
				return new JsonArray(player["trophies"].AsArray().Where(t => Long(t["time"]) >= since).Select(t => t.DeepClone()).ToArray());
			case "GET events/event": return DailyEvents(player);
			case "POST events/result": return EventResult(player, body);
			case "POST events/forfeit":
				string forfeitId = Str(body["matchId"]) ?? "";
				var entries = (db["eventResults"][forfeitId] ??= new JsonObject()).AsObject();
				entries[id] ??= new JsonObject { ["forfeited"] = true, ["time"] = Now() };
				return new JsonObject { ["matchId"] = forfeitId, ["state"] = "forfeited" };
			case "GET challenge/results":
				return new JsonArray(db["eventResults"].AsObject().Where(kv => kv.Value[id] != null && Long(kv.Value[id]["time"]) >= since)
					.Select(kv => ResultJson(kv.Key, id, null)).ToArray());
			case "POST tour/result":
				string tournament = Str(body["season"]) + "_" + Str(body["matchId"]);
				if (player["tournaments"][tournament] == null) TourTrophy(player, body);
				player["tournaments"][tournament] = body;
				return Ok();
			case "GET tour/tournaments":
				return new JsonArray(player["tournaments"].AsObject().Select(kv => TournamentJson(kv.Value)).ToArray());
			case "GET tour/rank": return TourRank(player);
			case "GET tour/tables":
				string region = Str(player["language"]) ?? "";
				return new JsonObject {
					["world"] = Board(Players(), "World"),
					["region"] = Board(Players().Where(p => (Str(p["language"]) ?? "") == region), region),
					["friends"] = Board(FriendsAndSelf(player), "Friends") };
			case "POST training/result":
				var training = player["training"].AsArray();
				var same = training.FirstOrDefault(t => body["matchId"] != null && Str(t["matchId"]) == Str(body["matchId"]));
				if (same != null) training.Remove(same);
				training.Add(body);
				return Ok();
			case "GET training/results":
				return new JsonArray(player["training"].AsArray().Select(t => Strings(t.DeepClone())).ToArray());
		}
		return null;
	}

	// Login and registration. With no known player the reply is the player (found or created by the
	// method's id); with a known one the id is linked to it and the player is the reply, a login
	// already its own is acknowledged, or a conflict names its owner. Failures are the text a player reads.
	const string LoginFailed = "Login failed. Please check your details and try again.";

	static JsonNode Auth(JsonObject body, JsonObject current, bool registration)
	{
		string method = Str(body["method"]) ?? "";
		string credential = IdKeys.TryGetValue(method, out string idKey) ? Str(body[idKey]) : null;
		if (string.IsNullOrEmpty(credential)) return Error(LoginFailed);
		bool register = registration || Str(body["register"]) == "true";
		var owner = FindByLogin(method, credential);
		if (method == "garteno")
		{
			if (register && owner != null) return Error("This e-mail address already has an account. Please log in instead.");
			if (!register && (owner == null || Str(owner["password"]) != Str(body["password"]))) return Error(LoginFailed);
		}
		string version = Str(body["versionAppStore"]);
		if (current != null)
		{
			if (version != null) current["currentVersion"] = version;
			if (owner != null && owner != current) return new JsonObject { ["error"] = "loginConflict", ["conflict"] = PlayerJson(owner) };
			if (owner != null) return Ok();
			// A newly linked login is answered with the player, as a first login is.
			Link(current, method, credential, body);
			return PlayerJson(current);
		}
		if (owner == null)
		{
			int id = (int)db["nextId"];
			db["nextId"] = id + 1;
			owner = new JsonObject {
				["playerId"] = id.ToString(), ["displayName"] = "Player " + id, ["firstName"] = "", ["lastName"] = "",
				["tokens"] = "0", ["wildcards"] = "0", ["drinks"] = "0", ["coach"] = "", ["installedVersion"] = version ?? "",
				["logins"] = new JsonObject(), ["following"] = new JsonObject(), ["friendships"] = new JsonObject(),
				["trophies"] = new JsonArray(), ["tournaments"] = new JsonObject(), ["training"] = new JsonArray(),
				["rankHistory"] = new JsonObject(), ["updated"] = Now() };
			db["players"][id.ToString()] = owner;
			Link(owner, method, credential, body);
		}
		if (version != null) owner["currentVersion"] = version;
		return PlayerJson(owner);
	}

	static void Link(JsonObject player, string method, string credential, JsonObject body)
	{
		player["logins"][method] = credential;
		if (method == "garteno")
		{
			player["password"] = Str(body["password"]);
			player["email"] = Str(body["email"]) ?? credential;
		}
		// A name from the service is taken only while the player has none of their own.
		if (Str(player["firstName"]) != "") return;
		string first = Str(body["firstName"]) ?? Str(body["displayName"]), last = Str(body["lastName"]) ?? "";
		if (string.IsNullOrEmpty(first)) return;
		player["firstName"] = first;
		player["lastName"] = last;
		player["displayName"] = (first + " " + last).Trim();
	}

	static JsonObject PlayerJson(JsonObject p)
	{
		var trophies = p["trophies"].AsArray();
		var json = new JsonObject { ["onlineProfile"] = "", ["purchases"] = new JsonArray(),
			["trophy"] = trophies.Count > 0 ? Str(trophies[trophies.Count - 1]["image"]) : "" };
		foreach (var key in new[] { "playerId", "displayName", "firstName", "lastName", "tokens", "wildcards", "drinks", "coach", "currentVersion", "installedVersion" })
			json[key] = Str(p[key]) ?? "";
		if (p["avatar"] != null) json["avatar"] = p["avatar"].DeepClone();
		if (p["exhibitionEvent"] != null) json["exhibitionEvent"] = Str(p["exhibitionEvent"]);
		return json;
	}

	// A player as seen by viewer (null for a search, which has no player in its URL).
	static JsonObject Friend(JsonObject p, JsonObject viewer)
	{
		var json = PlayerJson(p);
		string pid = Str(p["playerId"]);
		json["friendshipStatus"] = Str(viewer?["friendships"][pid]) ?? "none";
		json["points"] = Points(p).ToString();
		json["previousPoints"] = Str(PreviousRank(p)?["points"]) ?? "0";
		json["following"] = viewer?["following"][pid] != null ? "true" : "false";
		return json;
	}

	// One daily challenge a day, taken in turn from dailyEvents.json, with the day in its matchId;
	// once the player has a result for it, the seconds left until the next one.
	static JsonArray DailyEvents(JsonObject player)
	{
		var defs = ReadFile("dailyEvents.json")?["events"] as JsonArray;
		if (defs == null || defs.Count == 0) return new JsonArray();
		var today = DateTime.UtcNow.Date;
		long start = new DateTimeOffset(today, TimeSpan.Zero).ToUnixTimeSeconds(), end = start + 86400;
		var ev = defs[(int)(start / 86400 % defs.Count)].DeepClone().AsObject();
		string matchId = Str(ev["matchId"]) + "_" + today.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
		if (db["eventResults"][matchId]?[Str(player["playerId"])] != null)
			return new JsonArray(new JsonObject { ["event"] = new JsonObject { ["timeRemaining"] = (end - Now()).ToString() } });
		ev["matchId"] = matchId;
		ev["eventType"] = "daily";
		ev["startTime"] = start.ToString();
		ev["endTime"] = end.ToString();
		ev.Remove("trophy");
		return new JsonArray(new JsonObject { ["event"] = ev });
	}

	// The definition behind a live event's matchId: an exhibition event, or a daily one with the day
	// appended (which ends at the end of that day, UTC).
	static JsonObject EventDefinition(string matchId, out long end)
	{
		end = long.MaxValue;
		var exhibition = (ReadFile("exhibitionEvents.json")?["events"] as JsonArray)?.FirstOrDefault(e => Str(e["matchId"]) == matchId);
		if (exhibition != null) return exhibition.AsObject();
		int cut = matchId.LastIndexOf('_');
		if (cut < 0 || !DateTime.TryParseExact(matchId.Substring(cut + 1), "yyyyMMdd", CultureInfo.InvariantCulture,
			DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime day)) return null;
		end = new DateTimeOffset(day, TimeSpan.Zero).ToUnixTimeSeconds() + 86400;
		return (ReadFile("dailyEvents.json")?["events"] as JsonArray)?.FirstOrDefault(e => Str(e["matchId"]) == matchId.Substring(0, cut))?.AsObject();
	}

	static JsonNode EventResult(JsonObject player, JsonObject body)
	{
		string matchId = Str(body["matchId"]) ?? "", pid = Str(player["playerId"]);
		var definition = EventDefinition(matchId, out long end);
		if (definition == null) return Error("conflict");
		if (Now() > end) return Error("timeout");
		var entries = (db["eventResults"][matchId] ??= new JsonObject()).AsObject();
		if (entries[pid] != null) return ResultJson(matchId, pid, "resubmitted");
		var entry = new JsonObject { ["player"] = body["player"]?.DeepClone(), ["opponent"] = body["opponent"]?.DeepClone(), ["time"] = Now() };
		entries[pid] = entry;
		if (Str(body["eventType"]) == "exhibition") player["exhibitionEvent"] = matchId;
		if (Won(entry) && definition["trophy"] != null)
			player["trophies"].AsArray().Add(new JsonObject {
				["title"] = Str(definition["title"]) ?? matchId, ["description"] = Str(definition["description"]) ?? "",
				["time"] = Now().ToString(), ["gameMode"] = "live", ["image"] = Str(definition["trophy"]) });
		return ResultJson(matchId, pid, "final");
	}

	static JsonObject ResultJson(string matchId, string pid, string state)
	{
		var entries = db["eventResults"][matchId].AsObject();
		var entry = entries[pid];
		bool forfeited = entry["forfeited"] != null;
		var key = Standing(entry);
		var definition = EventDefinition(matchId, out _);
		var json = new JsonObject {
			["matchId"] = matchId, ["state"] = state ?? (forfeited ? "forfeited" : "final"), ["totalPlayers"] = entries.Count.ToString(),
			["position"] = (1 + entries.Count(kv => Standing(kv.Value).CompareTo(key) > 0)).ToString(),
			["trophy"] = Won(entry) ? Str(definition?["trophy"]) ?? "" : "", ["message"] = "" };
		if (!forfeited)
		{
			json["player"] = Strings(entry["player"].DeepClone());
			json["opponent"] = Strings(entry["opponent"].DeepClone());
		}
		return json;
	}

	// Same rule as the client's LiveEventScore.greaterThan.
	static bool Won(JsonNode entry)
	{
		if (entry["forfeited"] != null) return false;
		JsonNode a = entry["player"], b = entry["opponent"];
		if (Long(a["sets"]) == 0 && Long(b["sets"]) == 0)
			return Long(a["games"]) == 0 && Long(b["games"]) == 0 ? Long(a["points"]) > Long(b["points"]) : Long(a["games"]) > Long(b["games"]);
		return GamesSum(a) > GamesSum(b);
	}

	// Orders the entries of one event: forfeits last, then wins, then by game and point margins.
	static (int, long, long) Standing(JsonNode entry)
	{
		if (entry["forfeited"] != null) return (-1, 0, 0);
		JsonNode a = entry["player"], b = entry["opponent"];
		return (Won(entry) ? 1 : 0, GamesSum(a) + Long(a["games"]) - GamesSum(b) - Long(b["games"]), Long(a["points"]) - Long(b["points"]));
	}

	static long GamesSum(JsonNode score) =>
		(Str(score["score"]) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Sum(x => long.Parse(x, CultureInfo.InvariantCulture));

	// A stored tournament submission in the shape it was posted, each row also carrying the
	// seasonId and tournamentId that TournamentResult.parseJSON reads.
	static JsonNode TournamentJson(JsonNode submission)
	{
		var json = submission.DeepClone();
		foreach (var row in json["results"] as JsonArray ?? new JsonArray())
		{
			row["seasonId"] ??= Str(json["season"]);
			row["tournamentId"] ??= Str(json["matchId"]);
		}
		return Strings(json);
	}

	// Tour points: the sum of the player's own rows' totals over their stored tournaments (the game
	// posts its own row under "user", ProgressStore.internalPlayerId).
	static long Points(JsonObject p) =>
		p["tournaments"].AsObject().Sum(kv => (kv.Value["results"] as JsonArray ?? new JsonArray())
			.Where(r => Str(r["player"]) == "user").Sum(r => Long(r["total"])));

	// A first submission of a tournament whose own row reached the final (round F, or Finish for the
	// winner, as the tour's round count gives them) adds the tour's winner or runner-up trophy.
	static void TourTrophy(JsonObject player, JsonObject body)
	{
		var tour = (ReadFile(Str(body["tourId"]) + ".json")?["tours"] as JsonArray)?.FirstOrDefault(t => Str(t["matchId"]) == Str(body["matchId"]));
		var row = (body["results"] as JsonArray)?.FirstOrDefault(r => Str(r["player"]) == "user");
		if (tour == null || row == null) return;
		// Tour.totalRounds: six rounds unless the winner is worth exactly 500 points.
		long final = Long(tour["points"]?["winner"]) == 500 ? 4 : 5;
		if (Long(row["round"]) < final) return;
		string image = Str(tour["trophies"]?[Long(row["round"]) > final ? "winner" : "runnerUp"]) ?? "";
		// STTrophy reads the image held in the hands, which TrophyURL names with "_hands" before the "@".
		int at = image.LastIndexOf('@');
		player["trophies"].AsArray().Add(new JsonObject {
			["title"] = Str(tour["title"]) ?? "", ["description"] = Str(tour["description"]) ?? "", ["time"] = Now().ToString(),
			["gameMode"] = "tour", ["image"] = at < 0 ? image : image.Insert(at, "_hands") });
	}

	// The current rank is kept under this week; previous is the latest kept from an earlier week.
	static JsonObject TourRank(JsonObject p)
	{
		long points = Points(p);
		string region = Str(p["language"]) ?? "";
		string Rank(IEnumerable<JsonObject> set) => (1 + set.Count(q => Points(q) > points)).ToString();
		var current = new JsonObject {
			["week"] = Week().ToString(), ["points"] = points.ToString(), ["worldRank"] = Rank(Players()),
			["regionRank"] = Rank(Players().Where(q => (Str(q["language"]) ?? "") == region)), ["regionName"] = region,
			["friendsRank"] = Rank(FriendsAndSelf(p)), ["impendingDeductions"] = "0" };
		var previous = PreviousRank(p);
		p["rankHistory"][WeekKey().ToString()] = current.DeepClone();
		var json = new JsonObject { ["current"] = current };
		if (previous != null) json["previous"] = previous.DeepClone();
		return json;
	}

	static JsonNode PreviousRank(JsonObject p) =>
		p["rankHistory"].AsObject().Where(kv => long.Parse(kv.Key) < WeekKey()).OrderBy(kv => long.Parse(kv.Key)).LastOrDefault().Value;

	static JsonObject Board(IEnumerable<JsonObject> set, string regionName)
	{
		var ranked = set.Select(p => (p, points: Points(p))).OrderByDescending(x => x.points).Take(100).ToList();
		var all = set.Select(Points).ToList();
		return new JsonObject { ["week"] = Week().ToString(), ["regionName"] = regionName,
			["players"] = new JsonArray(ranked.Select(x => {
				var entry = new JsonObject { ["displayName"] = Str(x.p["displayName"]), ["playerId"] = Str(x.p["playerId"]),
					["rank"] = (1 + all.Count(v => v > x.points)).ToString(), ["points"] = x.points.ToString(), ["onlineProfile"] = "" };
				if (x.p["avatar"] != null) entry["avatar"] = x.p["avatar"].DeepClone();
				return (JsonNode)entry; }).ToArray()) };
	}

	static IEnumerable<JsonObject> Players() => db["players"].AsObject().Select(kv => kv.Value.AsObject());
	static JsonObject Find(string id) => db["players"][id] as JsonObject;
	static JsonObject FindByLogin(string method, string credential) =>
		credential == null ? null : Players().FirstOrDefault(p => Str(p["logins"][method ?? ""]) == credential);
	static IEnumerable<KeyValuePair<string, JsonNode>> Following(JsonObject p) => p["following"].AsObject();
	static IEnumerable<JsonObject> FriendsAndSelf(JsonObject p) =>
		Following(p).Select(kv => Find(kv.Key)).Where(f => f != null).Append(p).Distinct();

	static void ServeFile(HttpListenerContext ctx, string path)
	{
		string name = Path.GetFileName(path);
		string file = name.Length == 0 ? null : new[] { filesDir, assetsDir }.Where(Directory.Exists)
			.SelectMany(dir => Directory.EnumerateFiles(dir, name, SearchOption.AllDirectories)).FirstOrDefault();
		if (file == null) Send(ctx, 404, Encoding.UTF8.GetBytes("not found"), "text/plain");
		else Send(ctx, 200, File.ReadAllBytes(file), name.EndsWith(".json") ? "application/json" : "application/octet-stream");
	}

	static JsonNode ReadFile(string name)
	{
		string file = Path.Combine(filesDir, name);
		return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
	}

	static void SendJson(HttpListenerContext ctx, int status, JsonNode json) =>
		Send(ctx, status, Encoding.UTF8.GetBytes(json.ToJsonString()), "application/json");

	static void Send(HttpListenerContext ctx, int status, byte[] bytes, string type)
	{
		ctx.Response.StatusCode = status;
		ctx.Response.ContentType = type;
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	// Turns every number and bool inside node into its text, as the client parses them from strings.
	static JsonNode Strings(JsonNode node)
	{
		if (node is JsonObject obj)
		{
			foreach (var key in obj.Select(kv => kv.Key).ToList())
				if (obj[key] is JsonValue value) obj[key] = Str(value); else Strings(obj[key]);
		}
		else if (node is JsonArray array)
		{
			for (int i = 0; i < array.Count; i++)
				if (array[i] is JsonValue value) array[i] = Str(value); else Strings(array[i]);
		}
		return node;
	}

	static string Str(JsonNode node) =>
		node == null ? null : node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();

	static long Long(JsonNode node) =>
		long.TryParse(Str(node), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : 0;

	static string IntText(JsonNode node) =>
		((long)Math.Round(double.Parse(Str(node) ?? "0", CultureInfo.InvariantCulture))).ToString(CultureInfo.InvariantCulture);

	static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	static int Week() => ISOWeek.GetWeekOfYear(DateTime.UtcNow);
	static long WeekKey() => ISOWeek.GetYear(DateTime.UtcNow) * 100L + Week();
	static JsonObject Ok() => new JsonObject { ["status"] = "success" };
	static JsonObject Error(string key) => new JsonObject { ["error"] = key };
}
