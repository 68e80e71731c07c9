/*
 * Sends the game's JSON requests to a player web API and turns the replies into game objects that
 * are handed back through signals. The request methods each take or build a JsonRequest, attach
 * three handlers (reply, failure and ST failure), then issue a GET or POST to one of the static
 * URL fields. Each handler reads the reply, builds a result and dispatches it to the Signal1 the
 * request passes it, when that signal is not null. Most URLs include the player id and stay empty
 * until a login reply sets playerId and AddPlayerIdToUrls builds them; clearUrls wipes them again.
 * The login senders set isAnonymous and isGarteNoAccount before posting, and the login handlers
 * copy them onto the parsed player and then reset them.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using SimpleJSON;
using System.Collections.Generic;

public abstract class Server
{
	/// <summary>
	/// True only after sendDeviceLogin or sendOfflineDeviceLogin. The login handlers read it when
	/// the reply arrives and then reset it, so it describes the most recent login call.
	/// </summary>
	[NonSerialized] public static bool isAnonymous;
	/// <summary>
	/// True after sendStickTennisLogin or createStickTennisAccount and false after the other login
	/// senders. Like isAnonymous it is shared static state, so a second login started before the
	/// first reply arrives changes what the first reply's handler records.
	/// </summary>
	[NonSerialized] public static bool isGarteNoAccount;
	
	#region PHP URLS
	/// <summary>
	/// These three paths are readonly and never include a player id, so password reset, splash
	/// updates and player search work before anyone has logged in.
	/// </summary>
	[NonSerialized] private static readonly string resetPasswordUrl = "/api/tennistour/player" + "/passwordreset";
	[NonSerialized] private static readonly string splashUpdatesUrl = "/api/tennistour/player" + "/splashUpdates";
	[NonSerialized] private static readonly string searchFriendsUrl = "/api/tennistour/player" + "/search";
	/// <summary>
	/// authUrl and registerUrl start without an id. AddPlayerIdToUrls switches them to
	/// "/api/tennistour/player/{id}/auth" style paths, and ResetPlayerIdToAuthUrl switches them
	/// back.
	/// </summary>
	[NonSerialized] private static string authUrl = "/api/tennistour/player" + "/auth";
	[NonSerialized] private static string registerUrl = "/api/tennistour/player" + "/registration";
	/// <summary>
	/// Purchase validation and push registration keep fixed paths. The user is identified by a
	/// userId field in the posted body instead.
	/// </summary>
	[NonSerialized] private static string validatePurchaseUrl = "/api/tennistour/validation/purchase";
	[NonSerialized] private static string registerPushNotificationUrl = "/api/tennistour/notification/user";
	
	/// <summary>
	/// The per-player paths below stay empty until AddPlayerIdToUrls runs with a non-empty
	/// playerId. A request made before that goes out with an empty path, so these methods depend on
	/// a completed login.
	/// </summary>
	[NonSerialized] private static string saveAvatarUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerFriendsUrl = string.Empty;
	[NonSerialized] private static string updateFriendStatusUrl = string.Empty;
	[NonSerialized] private static string getFriendRequestsUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerTrophiesUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerDailyEventsUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerLiveEventsUrl = string.Empty;
	[NonSerialized] private static string forfeitLiveEventUrl = string.Empty;
	[NonSerialized] private static string submitLiveEventScoreUrl = string.Empty;
	[NonSerialized] private static string fetchLiveEventScoresUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerTourTournamentResultsUrl = string.Empty;
	[NonSerialized] private static string submitTournamentResultUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerTourRankUrl = string.Empty;
	[NonSerialized] private static string fetchPlayerLocalizedRankUrl = string.Empty;
	[NonSerialized] private static string fetchTrainingResultsUrl = string.Empty;
	[NonSerialized] private static string submitTrainingResultUrl = string.Empty;
	[NonSerialized] private static string savePlayerInGameProgressUrl = string.Empty;
	[NonSerialized] private static string fetchFollowedPlayersUrl = string.Empty;
	[NonSerialized] private static string followAplayerUrl = string.Empty;
	[NonSerialized] private static string selectTourUrl = string.Empty;
	[NonSerialized] private static string updateDisplayNameUrl = string.Empty;
	[NonSerialized] private static string updateCoachUrl = string.Empty;
	[NonSerialized] private static string updateDrinksUrl = string.Empty;
	[NonSerialized] private static string saveTokensUrl = string.Empty;
	[NonSerialized] private static string saveWildCardsUrl = string.Empty;
	[NonSerialized] private static string resetTourUrl = string.Empty;
	[NonSerialized] private static string saveBuildVersionUrl = string.Empty;
	#endregion
	
	/// <summary>
	/// An empty playerId means no player is known. parseLoginResponse and parseOfflineLoginResponse
	/// use this emptiness to tell a first login from a later one. The three service ids below
	/// record the id last sent by the matching login method, and clearUrls leaves them as they are.
	/// </summary>
	[NonSerialized] public static string playerId = string.Empty;
	[NonSerialized] public static string facebookId = string.Empty;
	[NonSerialized] public static string googlePlayId = string.Empty;
	[NonSerialized] public static string gameCenterId = string.Empty;
	
	/// <summary>
	/// Assigns the field and then rebuilds every per-player URL. Setting playerId directly would
	/// leave the URLs pointing at the previous id.
	/// </summary>
	public static void updatePlayerId(string playerId)
	{
		Server.playerId = playerId;
		AddPlayerIdToUrls();
	}
	
	/// <summary>
	/// Each path is the player prefix, the id, then one or two segments. For playerId "p42",
	/// updateFriendStatusUrl becomes "/api/tennistour/player/p42/friends/request". With an empty id
	/// nothing is rebuilt, so the existing values stay in place.
	/// </summary>
	public static void AddPlayerIdToUrls()
	{
		if (!string.IsNullOrEmpty(playerId))
		{
			authUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "auth");
			registerUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "registration");
			saveAvatarUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "avatar");
			fetchPlayerFriendsUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "friends");
			updateFriendStatusUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "friends", "request");
			getFriendRequestsUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "friends", "requests");
			fetchPlayerTrophiesUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "trophies");
			// Unlike the others, this path ends with a slash:
			// "/api/tennistour/player/p42/events/event/".
			fetchPlayerDailyEventsUrl = string.Format("{0}/{1}/{2}/{3}/", "/api/tennistour/player", playerId, "events", "event");
			fetchPlayerLiveEventsUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "challenge", "events");
			submitLiveEventScoreUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "events", "result");
			forfeitLiveEventUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "events", "forfeit");
			fetchLiveEventScoresUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "challenge", "results");
			fetchPlayerTourTournamentResultsUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "tournaments");
			submitTournamentResultUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "result");
			fetchPlayerTourRankUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "rank");
			fetchPlayerLocalizedRankUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "tables");
			fetchTrainingResultsUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "training", "results");
			submitTrainingResultUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "training", "result");
			savePlayerInGameProgressUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "progress");
			fetchFollowedPlayersUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "following");
			followAplayerUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "follow");
			selectTourUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "selection");
			updateDisplayNameUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "name");
			updateCoachUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "coaches");
			updateDrinksUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "drinks");
			saveTokensUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "tokens");
			saveWildCardsUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "wildcards");
			resetTourUrl = string.Format("{0}/{1}/{2}/{3}", "/api/tennistour/player", playerId, "tour", "reset");
			saveBuildVersionUrl = string.Format("{0}/{1}/{2}", "/api/tennistour/player", playerId, "version");
		}
	}
	
	/// <summary>
	/// Only the two login paths go back to their id-free form here. The other per-player URLs are
	/// emptied separately in clearUrls.
	/// </summary>
	public static void ResetPlayerIdToAuthUrl()
	{
		authUrl = string.Format("{0}/{1}", "/api/tennistour/player", "auth");
		registerUrl = string.Format("{0}/{1}", "/api/tennistour/player", "registration");
	}
	
	public static bool addImage(byte[] image) { return true; }
	public static bool addUrl(string url) { return true; }
	public static bool clearImages() { return true; }
	
	/// <summary>
	/// Empties playerId first, so a later login reply takes the first-login branch of
	/// parseLoginResponse and rebuilds every URL from the new id. The method returns true in every
	/// case.
	/// </summary>
	public static bool clearUrls()
	{
		playerId = string.Empty;
		ResetPlayerIdToAuthUrl();
		
		saveAvatarUrl = string.Empty;
		fetchPlayerFriendsUrl = string.Empty;
		updateFriendStatusUrl = string.Empty;
		getFriendRequestsUrl = string.Empty;
		fetchPlayerTrophiesUrl = string.Empty;
		fetchPlayerDailyEventsUrl = string.Empty;
		fetchPlayerLiveEventsUrl = string.Empty;
		submitLiveEventScoreUrl = string.Empty;
		forfeitLiveEventUrl = string.Empty;
		fetchLiveEventScoresUrl = string.Empty;
		fetchPlayerTourTournamentResultsUrl = string.Empty;
		submitTournamentResultUrl = string.Empty;
		fetchPlayerTourRankUrl = string.Empty;
		fetchPlayerLocalizedRankUrl = string.Empty;
		fetchTrainingResultsUrl = string.Empty;
		submitTrainingResultUrl = string.Empty;
		savePlayerInGameProgressUrl = string.Empty;
		fetchFollowedPlayersUrl = string.Empty;
		followAplayerUrl = string.Empty;
		selectTourUrl = string.Empty;
		updateDisplayNameUrl = string.Empty;
		updateCoachUrl = string.Empty;
		updateDrinksUrl = string.Empty;
		saveTokensUrl = string.Empty;
		saveWildCardsUrl = string.Empty;
		resetTourUrl = string.Empty;
		saveBuildVersionUrl = string.Empty;
		return true;
	}
	
	public static bool isSupported() { return true; }
	public static bool launch() {	return true; }
	public static bool setMessage(string message) {	return true; }	

	/// <summary>
	/// Only opens a view. No request is sent here.
	/// </summary>
	public static void login()
	{
		App app = App.Instance();
		app.pushView("Gartenologin");
	}
	
	/// <summary>
	/// Passes null for all three signals. The login handlers still set playerId and build the URLs,
	/// but no caller is told the outcome.
	/// </summary>
	public static void onLogin(string userName, string password)
	{
		sendStickTennisLogin(userName, password, null, null, null);
	}
	
	/// <summary>
	/// Uses a fixed path, so it works before login. parseSplashResponse hands the raw reply JSON to
	/// success without any parsing.
	/// </summary>
	public static void fetchSplashUpdates(Signal1 success, Signal1 failure,	Signal1 stFailure)
	{
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseSplashResponse);
		jsonRequest.jsonRequestFailed.add(parseSplashError);
		jsonRequest.jsonRequestSTFailed.add(parseSplashStError);
		jsonRequest.getRequest(splashUpdatesUrl);
	}

		
	/// <summary>
	/// The playerId in the body comes from the account store's logged-in record, not from the
	/// static playerId field, while the URL uses the static field. The two should match.
	/// </summary>
	public static void savePlayerTokens(double tokens, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		Hashtable data = new Hashtable();
		data["tokens"] = tokens;
		data["playerId"] = App.Instance().storeManager.accountStore.isLoggedIn().playerId;
		jsonRequest.jsonRequestComplete.add(parseSaveTokensResponse);
		jsonRequest.jsonRequestFailed.add(parseSaveTokensError);
		jsonRequest.jsonRequestSTFailed.add(parseSaveTokensStFailure);
		jsonRequest.postRequest(saveTokensUrl, data);
	}

	/// <summary>
	/// Only an exact "success" status gives true. A missing or different status gives false, and
	/// nothing is dispatched when success is null.
	/// </summary>
	internal static void parseSaveTokensResponse(JSONClass json, Signal1 success)
	{
		if (success != null)
		{
			string status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}

	/// <summary>
	/// Forwards the transport error text unchanged.
	/// </summary>
	internal static void parseSaveTokensError(string error, Signal1 failure)
	{
		if (failure != null)
			failure.dispatch(error);
	}

	/// <summary>
	/// Passes only the reply's "error" field, not the whole JSON.
	/// </summary>
	internal static void parseSaveTokensStFailure(JSONClass error, Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string) error["error"]);
	}
	
	/// <summary>
	/// Built the same way as savePlayerTokens, with the count under "wildcards" and the player id
	/// taken from the account store.
	/// </summary>
	public static void savePlayerWildCards(double wildCards, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		Hashtable data = new Hashtable();
		data["wildcards"] = wildCards;
		data["playerId"] = App.Instance().storeManager.accountStore.isLoggedIn().playerId;
		jsonRequest.jsonRequestComplete.add(parseSaveWildCardsResponse);
		jsonRequest.jsonRequestFailed.add(parseSaveWildCardsError);
		jsonRequest.jsonRequestSTFailed.add(parseSaveWildCardsStFailure);
		jsonRequest.postRequest(saveWildCardsUrl, data);
	}

	/// <summary>
	/// An exact match on "success" gives true; any other status, including a missing one, gives
	/// false.
	/// </summary>
	internal static void parseSaveWildCardsResponse(JSONClass json, Signal1 success)
	{
		if (success != null)
		{
			string status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}

	internal static void parseSaveWildCardsError(string error, Signal1 failure)
	{
		if (failure != null)
			failure.dispatch(error);
	}

	internal static void parseSaveWildCardsStFailure(JSONClass error, Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string) error["error"]);
	}


    /// <summary>
    /// The caller builds the request, so its signals were fixed when the caller constructed it.
    /// This method only adds the handlers, which must be attached before postRequest so the reply
    /// has somewhere to go.
    /// </summary>
    public static void resetTour(JsonRequest request)
	{
		Hashtable data = new Hashtable();
		data["playerId"] = App.Instance().storeManager.accountStore.isLoggedIn().playerId;
		request.jsonRequestComplete.add(parseResetTourResponse);
		request.jsonRequestFailed.add(parseResetTourError);
		request.jsonRequestSTFailed.add(parseResetTourStFailure);
		request.postRequest(resetTourUrl, data);
	}
	
	/// <summary>
	/// The status is read before the null check, so the reply is read even when nobody will be
	/// told. The dispatched value is true only for "success".
	/// </summary>
	private static void parseResetTourResponse(JSONClass json,	Signal1 success)
	{
		string status = (string)json["status"];
		if (success != null) 		
			success.dispatch(status == "success");	
	}		

	private static void parseResetTourError(string error, Signal1 failure)
	{
		if (failure != null) 
			failure.dispatch(error);	
	}	

	private static void parseResetTourStFailure(JSONClass error,	Signal1 failure)
	{
		if (failure != null) 
			failure.dispatch((string)error["error"]);	
	}

    /// <summary>
    /// Posts the player id and the given version string through a request the caller owns. The
    /// reply is reduced to a success flag by parseUpdateBuildVersionResponse.
    /// </summary>
    public static void updateBuildVersion(string version, JsonRequest request)
	{
		Hashtable data = new Hashtable();
		data["playerId"] = App.Instance().storeManager.accountStore.isLoggedIn().playerId;
		data["versionAppStore"] = version;
		request.jsonRequestComplete.add(parseUpdateBuildVersionResponse);
		request.jsonRequestFailed.add(parseUpdateBuildVersionError);
		request.jsonRequestSTFailed.add(parseUpdateBuildVersionStFailure);
		request.postRequest(saveBuildVersionUrl, data);
	}
	
	/// <summary>
	/// Same rule as the other status handlers: the exact text "success" gives true.
	/// </summary>
	private static void parseUpdateBuildVersionResponse(JSONClass json,	Signal1 success)
	{
		string status = (string)json["status"];
		if (success != null) 		
			success.dispatch(status == "success");	
	}		

	private static void parseUpdateBuildVersionError(string error, Signal1 failure)
	{
		if (failure != null) 
			failure.dispatch(error);	
	}	

	private static void parseUpdateBuildVersionStFailure(JSONClass error,	Signal1 failure)
	{
		if (failure != null) 
			failure.dispatch((string)error["error"]);	
	}		
	
	/// <summary>
	/// The flags are set before posting because parseLoginResponse reads them when the reply
	/// arrives. The current playerId is sent when one exists, and versionAppStore is written with
	/// the indexer, so it replaces any earlier value rather than throwing.
	/// </summary>
	public static void sendStickTennisLogin(string login, string password,
	                                        Signal1 success, Signal1 failure,
	                                        Signal1 stFailure)
	{
		isGarteNoAccount = true;
		isAnonymous = false;
		// false selects the login form of the auth data: login and password without the email and
		// register fields.
		Hashtable data = jsonStickTennisAuthData(login, password, false);
		if (!string.IsNullOrEmpty(playerId))
			data.Add("playerId", playerId);
		
        data["versionAppStore"] = "2.0.1";
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);
		jsonRequest.postRequest(authUrl, data);
	}
	
	/// <summary>
	/// Adds to the caller's own table. Hashtable.Add throws when "method" or "playerId" is already
	/// present, so the caller must pass a table without those keys. versionAppStore is set with the
	/// indexer and overwrites.
	/// </summary>
	public static void sendFacebookLogin(Hashtable data,
	                                     Signal1 success, Signal1 failure,
	                                     Signal1 stFailure)
	{
		isGarteNoAccount = false;
		isAnonymous = false;
		// facebookId may arrive as a non-string such as a number, and Convert.ToString turns it
		// into text; for example 12345 becomes "12345". A missing key gives null, which
		// Convert.ToString turns into an empty string.
		object url = data["facebookId"];
		if (!(url is string)) url = Convert.ToString(url);
		facebookId = (string)url;
		
		data.Add("method","facebook");
        if (!string.IsNullOrEmpty(playerId))
            data.Add("playerId", playerId);
        data["versionAppStore"] = "2.0.1";
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);

		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);

		jsonRequest.postRequest(authUrl, data);
	}

	/// <summary>
	/// Records the Google id in googlePlayId before posting. The current playerId is added when
	/// known, and the reply goes through the shared login handlers.
	/// </summary>
	public static void sendGoogleLogin(string googleId, string displayName,
	                                   string email, Signal1 success,
	                                   Signal1 failure, Signal1 stFailure)
	{
		isGarteNoAccount = false;
		isAnonymous = false;
		googlePlayId = googleId;
		Hashtable data = jsonGoogleAuthData(googleId, displayName, email);
        if (!string.IsNullOrEmpty(playerId))
            data.Add("playerId", playerId);
        data["versionAppStore"] = "2.0.1";
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);
		jsonRequest.postRequest(authUrl, data);
	}
	
	/// <summary>
	/// Server.gameCenterId is written with the class name because the parameter has the same name
	/// and would otherwise shadow the static field.
	/// </summary>
	public static void sendGameCenterLogin(string gameCenterId, string displayName,
	                                   Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		isGarteNoAccount = false;
		isAnonymous = false;
		Server.gameCenterId = gameCenterId;
		Hashtable data = jsonGameCenterData(gameCenterId, displayName);
		if (!string.IsNullOrEmpty(playerId))
			data.Add("playerId", playerId);
        data["versionAppStore"] = "2.0.1";
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);
		jsonRequest.postRequest(authUrl, data);
	}
	
	/// <summary>
	/// Unlike the other login senders, this never adds playerId, and it is the only online sender
	/// that sets isAnonymous to true.
	/// </summary>
	public static void sendDeviceLogin(string deviceId, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		isAnonymous = true;
		isGarteNoAccount = false;
        Hashtable data = jsonDeviceData(deviceId);
        data["versionAppStore"] = "2.0.1";
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);
		jsonRequest.postRequest(authUrl, data);
	}
	
	/// <summary>
	/// Posts to registerUrl instead of authUrl. The reply uses the same handlers as a login, so a
	/// successful registration also sets playerId and builds the URLs on first use.
	/// </summary>
	public static void createStickTennisAccount(string email, string password,
	                                            Signal1 success, Signal1 failure,
	                                            Signal1 stFailure)
	{
		// true adds the login again as "email" and sets "register", so the address doubles as both
		// login and email.
		Hashtable data = jsonStickTennisAuthData(email, password, true);
		isGarteNoAccount = true;
		isAnonymous = false;
		if (!string.IsNullOrEmpty(playerId))
			data.Add("playerId", playerId);
        data["versionAppStore"] = "2.0.1";
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseLoginStFailure);
		jsonRequest.postRequest(registerUrl, data);
	}
	
	/// <summary>
	/// Uses a fixed path with only the login in the body. The reply is reduced to a boolean by
	/// parseResetPasswordResponse.
	/// </summary>
	public static void resetPassword(string login, Signal1 success, Signal1 failure, Signal1 stFailure) {
		Hashtable data = new Hashtable();
		data.Add("login", login);
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseResetPasswordResponse);
		jsonRequest.jsonRequestFailed.add(parseResetPasswordError);
		jsonRequest.jsonRequestSTFailed.add(parseResetPasswordStFailure);
		jsonRequest.postRequest(resetPasswordUrl, data);
	}

	/// <summary>
	/// Turns the avatar into wire fields. The booleans become words ("female"/"male",
	/// "left"/"right"), the backhand becomes 1 or 2 hands, and the colours go through
	/// STCommon.RGBToHex. Every key is added once to a new table, so Add cannot hit a duplicate.
	/// </summary>
	public static void saveAvatarAndKitBag(STAvatar avatar,
	                                       Signal1 success, Signal1 failure,
	                                       Signal1 stFailure)
	{
		Hashtable data = new Hashtable();
		data.Add("sex", (avatar.female ? "female" : "male"));
		data.Add("handed", (avatar.leftHanded ? "left" : "right"));
		data.Add("backhandHands", (avatar.twoHandedBackhand ? 2 : 1));
		data.Add("hairStyle", avatar.hairStyle);
		data.Add("headGear", avatar.headGear);
		data.Add("skinColour", STCommon.RGBToHex(avatar.skinColour));
		data.Add("hairColour", STCommon.RGBToHex(avatar.hairColour));
		data.Add("hatColour", STCommon.RGBToHex(avatar.hatColour));
		data.Add("kitColour", STCommon.RGBToHex(avatar.kitColour));
		data.Add("kitSecondaryColour", STCommon.RGBToHex(avatar.kitSecondaryColour));
		data.Add("shoes", avatar.shoes);
		data.Add("racquet", avatar.racquet);
		data.Add("clothing", avatar.clothes);
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseSaveAvatarResponse);
		jsonRequest.jsonRequestFailed.add(parseSaveAvatarError);
		jsonRequest.jsonRequestSTFailed.add(parseSaveAvatarStFailure);
		jsonRequest.postRequest(saveAvatarUrl, data);
	}
	
	/// <summary>
	/// Reads from the same path that saveAvatarAndKitBag posts to, using GET instead of POST.
	/// </summary>
	public static void fetchAvatarAndKitBag(Signal1 success,
	                                        Signal1 failure,
	                                        Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchAvatarResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchAvatarError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchAvatarStFailure);
		jsonRequest.getRequest(saveAvatarUrl);
	}
	
	/// <summary>
	/// The ST failure handler here is parseFetchPlayerStFailure, not a friends-specific one.
	/// </summary>
	public static void fetchPlayerFriends(Signal1 success, Signal1 failure,	Signal1 stFailure)
	{
		Debug.Log("fetchPlayerFriends");
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchPlayerFriendsResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchPlayerFriendsError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchPlayerStFailure);
		jsonRequest.getRequest(fetchPlayerFriendsUrl);
	}
	
	/// <summary>
	/// The login text becomes the q query parameter of the search path, for example
	/// "/api/tennistour/player/search?q=sam".
	/// </summary>
	public static void searchFriends(string login, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseSearchFriendsResponse);
		jsonRequest.jsonRequestFailed.add(parseSearchFriendsError);
		jsonRequest.jsonRequestSTFailed.add(parseSearchFriendsStFailure);
		jsonRequest.getRequest(string.Format("{0}?q={1}", searchFriendsUrl, login));
	}
		
	/// <summary>
	/// The player id in the body comes from the static field, and status is passed through as given
	/// by the caller.
	/// </summary>
	public static void updateFriendShipStatus(string friendId, string status, Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		Hashtable data = new Hashtable();
		data["playerId"] = playerId; 
		data["friendId"] = friendId; 
		data["status"] = status;
		jsonRequest.jsonRequestComplete.add(parseFriendShipStatusResponse);
		jsonRequest.jsonRequestFailed.add(parseFriendShipStatusError);
		jsonRequest.jsonRequestSTFailed.add(parseFriendShipStatusStFailure);
		jsonRequest.postRequest(updateFriendStatusUrl, data);
	}
	
	/// <summary>
	/// The reply is turned into a table of STFriend keyed by player id by
	/// parseGetFriendRequestsResponse.
	/// </summary>
	public static void getFriendRequests(Signal1 success, Signal1 failure, Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseGetFriendRequestsResponse);
		jsonRequest.jsonRequestFailed.add(parseGetFriendRequestsError);
		jsonRequest.jsonRequestSTFailed.add(parseGetFriendRequestsStFailure);
		jsonRequest.getRequest(getFriendRequestsUrl);
	}	

	/// <summary>
	/// Passes 0, which asks for the unfiltered trophy list.
	/// </summary>
	public static void fetchPlayerTrophies(JsonRequest request) { fetchPlayerTrophies(0, request); }
	/// <summary>
	/// Because since is unsigned, the &lt;= 0 test only matches 0. For 0 the bare path is used; for
	/// 42 the request goes to ".../trophies?since=42".
	/// </summary>
	public static void fetchPlayerTrophies(uint since, JsonRequest request)
	{
		request.jsonRequestComplete.add(parsePlayerTrophiesResponse);
		request.jsonRequestFailed.add(parsePlayerTrophiesError);
		request.jsonRequestSTFailed.add(parsePlayerTrophiesStFailure);
		request.getRequest((since <= 0 ? 
		                       fetchPlayerTrophiesUrl : string.Format("{0}?since={1}", fetchPlayerTrophiesUrl, since)));
	}

	/// <summary>
	/// The caller owns the request. The reply can resolve either to a list of challenges or to a
	/// wait time, as parseFetchPlayerDailyEventsResponse shows.
	/// </summary>
	public static void fetchPlayerDailyEvents(JsonRequest request)
	{
		request.jsonRequestComplete.add(parseFetchPlayerDailyEventsResponse);
		request.jsonRequestFailed.add(parseFetchPlayerDailyEventsError);
		request.jsonRequestSTFailed.add(parseFetchPlayerDailyEventsStFailure);
		request.getRequest(fetchPlayerDailyEventsUrl);
	}
	
	/// <summary>
	/// The success signal receives one of two types. Normally it gets a List of
	/// DailyMatchChallenge. If any element fails to parse as a challenge, the handler reads that
	/// element's event.timeRemaining as a uint, dispatches only that number and returns, dropping
	/// challenges already parsed.
	/// </summary>
	public static void parseFetchPlayerDailyEventsResponse(JSONArray json,
			                                               Signal1 success)
	{
		var events = new List<DailyMatchChallenge>();
		foreach (JSONClass curEvent in json)
		{
			try
			{
				var challenge = DailyMatchChallenge.parseJSON((JSONClass)curEvent["event"]);
				events.Add(challenge);
			}
			catch (Exception)
			{
				// For an element like {"event":{"timeRemaining":"3600"}}, 3600u is dispatched.
				// uint.Parse throws if the text is not a non-negative integer.
				var time = uint.Parse((string)curEvent["event"]["timeRemaining"]);
				success.dispatch(time);
				return;
			}
		}
		
		if (!ReferenceEquals(success, null)) success.dispatch(events);
	}
	
	public static void parseFetchPlayerDailyEventsError(string error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchPlayerDailyEventsStFailure(JSONClass error,
	                                               		   Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// The two scores are nested as tables under "player" and "opponent". The reply is parsed back
	/// into a LiveEventResult by parseSubmitLiveEventScoreResponse.
	/// </summary>
	public static void submitLiveEventScore(LiveEventResult result, JsonRequest request)
	{
		Hashtable data = new Hashtable();
		data["eventType"] = result.eventType;
		data["playerId"] = playerId;
		data["matchId"] = result.matchId; 
		data.Add("player", result.playerScore.toHashtable());
		data.Add("opponent", result.opponentScore.toHashtable());
		request.jsonRequestComplete.add(parseSubmitLiveEventScoreResponse);
		request.jsonRequestFailed.add(parseSubmitLiveEventScoreError);
		request.jsonRequestSTFailed.add(parseSubmitLiveEventScoreStFailure);
		request.postRequest(submitLiveEventScoreUrl, data);
	}
	
	/// <summary>
	/// Only the player id and match id are sent. The reply JSON is passed to success unparsed.
	/// </summary>
	public static void forfeitLiveEvent(LiveEventResult result, JsonRequest request)
	{
		Hashtable data = new Hashtable();
		data["playerId"] = playerId;
		data["matchId"] = result.matchId; 
		request.jsonRequestComplete.add(parseForfeitLiveEventResponse);
		request.jsonRequestFailed.add(parseForfeitLiveEventError);
		request.jsonRequestSTFailed.add(parseForfeitLiveEventStFailure);
		request.postRequest(forfeitLiveEventUrl, data);
	}
	
	/// <summary>
	/// since is always appended, even when it is zero, giving ".../challenge/results?since=0". This
	/// differs from the trophy and follower fetches.
	/// </summary>
	public static void fetchLiveEventScores(uint since, JsonRequest request)
	{
		request.jsonRequestComplete.add(parseFetchLiveEventScoresResponse);
		request.jsonRequestFailed.add(parseFetchLiveEventScoresError);
		request.jsonRequestSTFailed.add(parseFetchLiveEventScoresStFailure);
		request.getRequest(string.Format("{0}?since={1}", fetchLiveEventScoresUrl, since));
	}
	
	/// <summary>
	/// Each element of the reply array becomes a TournamentResults in
	/// parseFetchTourTournamentResultsResponse.
	/// </summary>
	public static void fetchPlayerTourTournamentResults(JsonRequest request)
	{
		request.jsonRequestComplete.add(parseFetchTourTournamentResultsResponse);
		request.jsonRequestFailed.add(parseFetchTourTournamentResultsError);
		request.jsonRequestSTFailed.add(parseFetchTourTournamentResultsStFailure);
		request.getRequest(fetchPlayerTourTournamentResultsUrl);
	}
	
	/// <summary>
	/// The player id comes from the results object rather than the static field, and seasonId is
	/// sent under the key "season".
	/// </summary>
	public static void submitTournamentResult(TournamentResults tournamentResults, JsonRequest request)
	{
		Hashtable data = new Hashtable();
		data["playerId"] = tournamentResults.playerId;
		data["matchId"] = tournamentResults.matchId;
		data["season"] = tournamentResults.seasonId;
		data["tourId"] = tournamentResults.tourId;
		// The results list is a UnityScript Array of one table per result, read by index up to
		// results.length.
		var resultsData = new UnityScript.Lang.Array();
		for (var i=0; i<tournamentResults.results.length; i++)
		{
			var result = new Hashtable();
			TournamentResult curRes = (TournamentResult)tournamentResults.results[i];
			result["player"] = curRes.playerId;
			result["rank"] = curRes.rank;
			result["seedId"] = curRes.seedId;
			result["round"] = curRes.round;
			// points goes out as "total" and cumlativePoints as "cumulative", so the wire names
			// differ from the field names.
			result["total"] = curRes.points;
			result["cumulative"] = curRes.cumlativePoints;
			resultsData.Add(result);
		}
		data["results"] = resultsData;
		request.jsonRequestComplete.add(parseSubmitTournamentResultResponse);
		request.jsonRequestFailed.add(parseSubmitTournamentResultError);
		request.jsonRequestSTFailed.add(parseSubmitTournamentResultStFailure);
		request.postRequest(submitTournamentResultUrl, data);
	}
	
	/// <summary>
	/// The reply is a single object parsed into STPlayerTourRank.
	/// </summary>
	public static void fetchPlayerTourRank(Signal1 success, Signal1 failure,	Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchPlayerTourRankResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchPlayerTourRankError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchPlayerTourRankStFailure);
		jsonRequest.getRequest(fetchPlayerTourRankUrl);
	}
	
	/// <summary>
	/// Same shape as the tour rank fetch, but it reads the "tables" path and parses into
	/// STPlayerLocalizedRank.
	/// </summary>
	public static void fetchPlayerLocalizedRank(Signal1 success, Signal1 failure,	Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchPlayerLocalizedRankResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchPlayerLocalizedRankError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchPlayerLocalizedRankStFailure);
		jsonRequest.getRequest(fetchPlayerLocalizedRankUrl);
	}
	
	/// <summary>
	/// The reply array becomes a UnityScript Array of TrainingResult.
	/// </summary>
	public static void fetchTrainingResults(Signal1 success, Signal1 failure,	Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchTrainingResultsResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchTrainingResultsError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchTrainingResultsStFailure);
		jsonRequest.getRequest(fetchTrainingResultsUrl);
	}
	
	/// <summary>
	/// The body is exactly what trainingResult.toHashtable produces; no player id is added here,
	/// and the id appears only in the URL.
	/// </summary>
	public static void submitTrainingResult(TrainingResult trainingResult, JsonRequest request)
	{
		request.jsonRequestComplete.add(parseSubmitTrainingResultResponse);
		request.jsonRequestFailed.add(parseSubmitTrainingResultError);
		request.jsonRequestSTFailed.add(parseSubmitTrainingResultStFailure);
		request.postRequest(submitTrainingResultUrl, trainingResult.toHashtable());
	}

	/// <summary>
	/// Posts the caller's table as it is, with nothing added. Any player id or other fields must
	/// already be in playerSettings.
	/// </summary>
	public static void savePlayerInGameProgress(Hashtable playerSettings,
	                                            Signal1 success, Signal1 failure,
	                                            Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseSavePlayerInGameProgressResponse);
		jsonRequest.jsonRequestFailed.add(parseSavePlayerInGameProgressError);
		jsonRequest.jsonRequestSTFailed.add(parseSavePlayerInGameProgressStFailure);
		jsonRequest.postRequest(savePlayerInGameProgressUrl, playerSettings);
	}

	/// <summary>
	/// The handlers are attached before the body is built; they only need to be in place before
	/// postRequest. true selects "womensTour" and false selects "mensTour".
	/// </summary>
	public static void selectPlayerTour(bool isfemaleTour, JsonRequest request)
	{
		request.jsonRequestComplete.add(parseSelectPlayerTourResponse);
		request.jsonRequestFailed.add(parseSelectPlayerTourError);
		request.jsonRequestSTFailed.add(parseSelectPlayerTourStFailure);
		Hashtable data = new Hashtable();
		data["playerId"] = playerId;
		data["tourId"] = (isfemaleTour ? "womensTour" : "mensTour");
		request.postRequest(selectTourUrl, data);
	}
	
	/// <summary>
	/// Uses the followed-players path. As with trophies, only since == 0 leaves out the query
	/// string.
	/// </summary>
	public static void fetchPlayerFollowers(uint since,
	                                        Signal1 success, Signal1 failure,
	                                        Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseFetchPlayerFollowersResponse);
		jsonRequest.jsonRequestFailed.add(parseFetchPlayerFollowersError);
		jsonRequest.jsonRequestSTFailed.add(parseFetchPlayerFollowersStFailure);
		jsonRequest.getRequest((since <= 0 ? fetchFollowedPlayersUrl : string.Format("{0}?since={1}", fetchFollowedPlayersUrl, since)));
	}

	/// <summary>
	/// serviceIds is placed in the body as a List&lt;string&gt;; how it is written out depends on
	/// JsonRequest. The reply is a list of followed players.
	/// </summary>
	public static void followPlayers(string serviceId, List<string> serviceIds,
	                                 Signal1 success, Signal1 failure,
	                                 Signal1 stFailure)
	{
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		Hashtable data = new Hashtable();
		data["playerId"] = playerId; 
		data["service"] = serviceId;
		data["serviceIds"] = serviceIds;
		jsonRequest.jsonRequestComplete.add(parseFollowAPlayerResponse);
		jsonRequest.jsonRequestFailed.add(parseFollowAPlayerError);
		jsonRequest.jsonRequestSTFailed.add(parseFollowAPlayerStFailure);
		jsonRequest.postRequest(followAplayerUrl, data);
	}
	
	/// <summary>
	/// "method" names the auth type for the server. Registration reuses the login as "email" and
	/// adds register = true.
	/// </summary>
	public static Hashtable jsonStickTennisAuthData(string login, string password, bool isRegistration)
	{
		Hashtable data = new Hashtable();
		data.Add("method", "garteno");
		data.Add("login", login);
		data.Add("password", password);
		
		if (isRegistration) {
			data.Add ("email", login);
			data.Add ("register", true);
		}
		
		return data;
	}
		
	/// <summary>
	/// Builds a fresh table, so the sender's later Add of playerId cannot collide with an existing
	/// key.
	/// </summary>
	public static Hashtable jsonGoogleAuthData(string googleId, string displayName, string email)
	{
		Hashtable data = new Hashtable();
		data.Add("method", "google");
		data.Add("googleId", googleId);
		data.Add("displayName", displayName);
		data.Add("email", email);
		return data;
	}
		
	/// <summary>
	/// Carries only the method, the Game Center id and the display name; the sender adds playerId
	/// and the version.
	/// </summary>
	public static Hashtable jsonGameCenterData(string gameCenterId, string displayName)
	{
		Hashtable data = new Hashtable();
		data.Add("method", "gamecenter");
		data.Add("gameCenterId", gameCenterId);		
		data.Add("displayName", displayName);
		return data;
	}
	
	/// <summary>
	/// The device id is the only identity sent for device logins, and sendDeviceLogin adds no
	/// playerId to it.
	/// </summary>
	public static Hashtable jsonDeviceData(string deviceId)
	{
		Hashtable data = new Hashtable();
		data.Add("method", "device");
		data.Add("deviceId", deviceId);
		return data;
	}

	/// <summary>
	/// Logs the reply and passes the whole JSON object to success without reading any field.
	/// </summary>
	public static void parseSplashResponse(JSONClass json, Signal1 success)
	{
		Debug.Log(json);
		if (success != null) success.dispatch(json);
	}
	
	public static void parseSplashError(string error, Signal1 failure)
	{
		Debug.Log(error);
		if (failure != null) failure.dispatch(error);
	}

	/// <summary>
	/// Passes only the "error" field of the ST failure reply.
	/// </summary>
	public static void parseSplashStError(JSONClass error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string) error["error"]);
	}
	
	/// <summary>
	/// Succeeds only when the "sent" field reads exactly "true"; anything else, including a missing
	/// field, gives false.
	/// </summary>
	public static void parseResetPasswordResponse(JSONClass json,
	                                              Signal1 success)
	{
		Debug.Log(json["sent"]);
		var status = (string)json["sent"];
		if (success != null) 
			success.dispatch(status == "true");	
	}
		
	public static void parseResetPasswordError(string error,
	                                           Signal1 failure)
	{
        if (failure != null) 
			failure.dispatch(error);	
	}	
	
	public static void parseResetPasswordStFailure(JSONClass error,
	                                              Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string) error["error"]);
	}

	/// <summary>
	/// Builds a table keyed by each friend's player id. A repeated id makes Hashtable.Add throw,
	/// and the exception ends in the catch, where it is logged through GAManager.
	/// </summary>
	public static void parseGetFriendRequestsResponse(JSONArray json,
	                                                  Signal1 success)
	{
		Hashtable friendList = new Hashtable();
		try
		{
			STFriend friend;
			foreach (JSONClass curFriend in json)
			{
				friend = STFriend.parseJSON(curFriend);
				friendList.Add(friend.player.playerId, friend);
			}
			if (success != null) success.dispatch(friendList);
		}
		catch (Exception e)
		{
			GAManager.logError(e.ToString());
		}
	}
	
	public static void parseGetFriendRequestsError(string error,
	                                               Signal1 failure)
	{
		Debug.Log(error);
        if (failure != null) failure.dispatch(error);	
	}	

	public static void parseGetFriendRequestsStFailure(JSONClass error, Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}	
	
	/// <summary>
	/// Same keyed table as parseGetFriendRequestsResponse, so two entries with the same player id
	/// abandon the whole list.
	/// </summary>
	public static void parseFetchPlayerFriendsResponse(JSONArray json,
			                                           Signal1 success)
	{
		Hashtable friendList = new Hashtable();
		try
		{
			STFriend friend;
			foreach (JSONClass curFriend in json)
			{
				friend = STFriend.parseJSON(curFriend);
				friendList.Add(friend.player.playerId, friend);
			}
			if (success != null) success.dispatch(friendList);
		}
		catch (Exception e)
		{
			GAManager.logError(e.ToString());
			parseFetchPlayerFriendsError(e.ToString(), null);
		}
	}
	
	public static void parseFetchPlayerFriendsError(string error, Signal1 failure)
	{
		 if (failure != null) failure.dispatch(error);
	}

	/// <summary>
	/// true only when the status is exactly "success".
	/// </summary>
	public static void parseSaveAvatarResponse(JSONClass json, Signal1 success)
	{
		if (success != null)
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}

	public static void parseSaveAvatarError(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);
	}

	public static void parseSaveAvatarStFailure(JSONClass error, Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
	
	/// <summary>
	/// Serves as the ST failure handler for fetchPlayerFriends.
	/// </summary>
	public static void parseFetchPlayerStFailure(JSONClass error,
	                                             Signal1 failure)
	{
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// There is no try here. A parse failure or a repeated player id throws out of the handler
	/// instead of reaching failure.
	/// </summary>
	public static void parseSearchFriendsResponse(JSONArray json,
			                                      Signal1 success)
	{
		Hashtable friendList = new Hashtable();
        Debug.Log(json.ToString());
		STFriend friend;
		foreach (JSONClass curFriend in json)
		{
			friend = STFriend.parseJSON(curFriend);
			friendList.Add(friend.player.playerId, friend);
		}
		if (success != null) success.dispatch(friendList);
	}
	
	public static void parseSearchFriendsError(string error,
	                                    	   Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	public static void parseSearchFriendsStFailure(JSONClass error,
	                                    		  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// Trophies are kept in reply order in a List of STTrophy.
	/// </summary>
	public static void parsePlayerTrophiesResponse(JSONArray json,
			                                       Signal1 success)
	{
		var trophies = new List<STTrophy>();
		foreach (JSONClass curTrophy in json)
		{
			var stTrophy = STTrophy.parseJSON(curTrophy);
			trophies.Add(stTrophy);
		}
		if (success != null) success.dispatch(trophies);
	}
	
	public static void parsePlayerTrophiesError(string error,
	                                           Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parsePlayerTrophiesStFailure(JSONClass error,
	                                           		Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// The reply is the stored result, parsed into a LiveEventResult and dispatched as that object
	/// rather than as a status flag.
	/// </summary>
	public static void parseSubmitLiveEventScoreResponse(JSONClass json, 
	                                                     Signal1 success)
	{
		var liveEventResult = LiveEventResult.parseJSON(json);
		if (success != null) success.dispatch(liveEventResult);
	}
	
	public static void parseSubmitLiveEventScoreError(string error,
	                                           		  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	/// <summary>
	/// Dispatches the whole error JSON object, not its "error" string, so receivers of this failure
	/// signal get a JSONClass.
	/// </summary>
	public static void parseSubmitLiveEventScoreStFailure(JSONClass error,
	                                           		      Signal1 failure)
	{
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	/// <summary>
	/// Passes the raw reply JSON through without reading a status.
	/// </summary>
	public static void parseForfeitLiveEventResponse(JSONClass json, 
	                                                 Signal1 success)
	{
		if (success != null) success.dispatch(json);
	}
	
	public static void parseForfeitLiveEventError(string error,
	                                           	 Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseForfeitLiveEventStFailure(JSONClass error,
	                                           		  Signal1 failure)
	{
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
		
	/// <summary>
	/// Each element becomes a LiveEventResult, kept in reply order.
	/// </summary>
	public static void parseFetchLiveEventScoresResponse(JSONArray json,
			                                             Signal1 success)
	{
		var events = new List<LiveEventResult>();
		LiveEventResult liveEventResult;
		foreach (JSONClass curEvent in json)
		{
			liveEventResult = LiveEventResult.parseJSON(curEvent);
			events.Add(liveEventResult);
		}
		if (success != null) success.dispatch(events);
	}
	
	public static void parseFetchLiveEventScoresError(string error,
	                                           		  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchLiveEventScoresStFailure(JSONClass error,
	                                           		  	  Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// Each element of the reply array becomes a TournamentResults, kept in reply order.
	/// </summary>
	public static void parseFetchTourTournamentResultsResponse(JSONArray json,
			                                             Signal1 success)
	{
		var results = new List<TournamentResults>();
		TournamentResults tourResults;
		foreach (JSONClass curResults in json)
		{
			tourResults = TournamentResults.parseJSON(curResults);
			results.Add(tourResults);
		}
		if (success != null) success.dispatch(results);
	}
	
	public static void parseFetchTourTournamentResultsError(string error,
	                                           		        Signal1 failure)
	{
        // This failure is logged as an error; most other handlers use Debug.Log.
        Debug.LogError(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchTourTournamentResultsStFailure(JSONClass error,
	                                           		  	        Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
	
	/// <summary>
	/// true only for an exact "success" status, and nothing is dispatched when success is null.
	/// </summary>
	public static void parseSubmitTournamentResultResponse(JSONClass json,	Signal1 success)
	{	
		if (!ReferenceEquals(success, null)) 
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");	
		}
	}

	public static void parseSubmitTournamentResultError(string error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}	

	/// <summary>
	/// Like the live event ST failures, this dispatches the whole JSONClass rather than its "error"
	/// text.
	/// </summary>
	public static void parseSubmitTournamentResultStFailure(JSONClass error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}


	/// <summary>
	/// The reply is one object parsed into STPlayerTourRank.
	/// </summary>
	public static void parseFetchPlayerTourRankResponse(JSONClass json, Signal1 success)
	{
		var rank = STPlayerTourRank.parseJSON(json);
		if (!ReferenceEquals(success, null)) success.dispatch(rank);
	}
	
	public static void parseFetchPlayerTourRankError(string error,
	                                           	     Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchPlayerTourRankStFailure(JSONClass error,
	                                           		     Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	public static void parseFetchPlayerLocalizedRankResponse(JSONClass json,
	                                                         Signal1 success)
	{
		// The parsed STPlayerLocalizedRank is dispatched as it is.
		var rank = STPlayerLocalizedRank.parseJSON(json);
		if (!ReferenceEquals(success, null)) success.dispatch(rank);
	}
	
	public static void parseFetchPlayerLocalizedRankError(string error,
	                                           	     	  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchPlayerLocalizedRankStFailure(JSONClass error,
	                                           		     	  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
	
	/// <summary>
	/// Results are collected in a UnityScript Array rather than a List, so receivers must cast each
	/// element to TrainingResult.
	/// </summary>
	public static void parseFetchTrainingResultsResponse(JSONArray json,
			                                             Signal1 success)
	{
		var results = new UnityScript.Lang.Array();
		TrainingResult trainingResult;
		foreach (JSONClass curResults in json)
		{
			trainingResult = TrainingResult.parseJSON(curResults);
			results.Add(trainingResult);
		}
		if (!ReferenceEquals(success, null)) success.dispatch(results);
	}
	
	public static void parseFetchTrainingResultsError(string error,
	                                           		  Signal1 failure)
	{
        Debug.Log(error);
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFetchTrainingResultsStFailure(JSONClass error,
	                                           		  	  Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
	
	/// <summary>
	/// Uses a substring test on the text form of the status node, so any text containing "success"
	/// counts. This is looser than the exact comparisons in the other status handlers.
	/// </summary>
	public static void parseSubmitTrainingResultResponse(JSONClass json,
	                                                     Signal1 success)
	{
		if (!ReferenceEquals(success, null)) success.dispatch(json["status"].ToString().IndexOf("success") > -1);
	}
	
	public static void parseSubmitTrainingResultError(string error,
	                                                  Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseSubmitTrainingResultStFailure(JSONClass error,
	                                                      Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// An exact "success" status gives true.
	/// </summary>
	public static void parseSavePlayerInGameProgressResponse(JSONClass json, Signal1 success)
	{
		if (!ReferenceEquals(success, null)) success.dispatch((string) json["status"] == "success");
	}
	
	public static void parseSavePlayerInGameProgressError(string error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseSavePlayerInGameProgressStFailure(JSONClass error, Signal1 failure)
	{
		Debug.Log(error);
		if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
	
	/// <summary>
	/// Same exact status rule as the other save handlers.
	/// </summary>
	public static void parseSelectPlayerTourResponse(JSONClass json,
			                                         Signal1 success)
	{
		if (success != null)
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}
	
	public static void parseSelectPlayerTourError(string error,
	                                              Signal1 failure)
	{
		Debug.Log(error);
        if (failure != null) failure.dispatch(error);
	}
	public static void parseSelectPlayerTourStFailure(JSONClass error,
	                                           		  Signal1 failure)
	{
        if (failure != null) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// syncRequired is cleared because the avatar has just come from the server and matches it.
	/// </summary>
	public static void parseFetchAvatarResponse(JSONClass json, Signal1 success)
	{
		var avatar = STAvatar.parseJSON(json);
		avatar.syncRequired = false;
		if (success != null) success.dispatch (avatar);
	}

	public static void parseFetchAvatarError(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch (error);
	}

	public static void parseFetchAvatarStFailure(JSONClass error, Signal1 failure)
	{
		if (failure != null) failure.dispatch ((string)error["error"]);
	}	

	/// <summary>
	/// Posts the same device body as sendDeviceLogin to authUrl but routes the reply through the
	/// offline handlers. Those handlers skip the achievement and purchase steps and reset only
	/// isAnonymous.
	/// </summary>
	public static void sendOfflineDeviceLogin(string deviceId, Signal1 success,
	                                          Signal1 failure, Signal1 stFailure)
	{
		isGarteNoAccount = false;
		isAnonymous = true;
        Hashtable data = jsonDeviceData(deviceId);
        data["versionAppStore"] = "2.0.1";
        JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseOfflineLoginResponse);
		jsonRequest.jsonRequestFailed.add(parseOfflineLoginError);
		jsonRequest.jsonRequestSTFailed.add(parseOfflineLoginStFailure);
		jsonRequest.postRequest(authUrl, data);
	}
	
	/// <summary>
	/// The body pairs the static playerId with the two name parts. The reply is reduced to a
	/// success flag.
	/// </summary>
	public static void updatePlayerName(string firstName, string lastName,
	                                    Signal1 success, Signal1 failure,
	                                    Signal1 stFailure)
	{
		Hashtable data = new Hashtable();
		data.Add("playerId", playerId);
		data.Add("firstName", firstName);
		data.Add("lastName", lastName);
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseUpdateDisplayNameResponse);
		jsonRequest.jsonRequestFailed.add(parseUpdateDisplayNameFailure);
		jsonRequest.jsonRequestSTFailed.add(parseUpdateDisplayNameStFailure);
		jsonRequest.postRequest(updateDisplayNameUrl, data);
	}

	/// <summary>
	/// The coach is sent as given, with the static playerId.
	/// </summary>
	public static void updatePlayerCoach(string coach, Signal1 success,
	                                     Signal1 failure, Signal1 stFailure)
	{
		Hashtable data = new Hashtable();
		data.Add("playerId", playerId);
		data.Add("coach", coach);
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseUpdateCoachResponse);
		jsonRequest.jsonRequestFailed.add(parseUpdateCoachFailure);
		jsonRequest.jsonRequestSTFailed.add(parseUpdateCoachStFailure);
		jsonRequest.postRequest(updateCoachUrl, data);
	}

	/// <summary>
	/// The count is sent as text through int.ToString rather than as a number.
	/// </summary>
	public static void updatePlayerDrinks(int drinks, Signal1 success,
	                                      Signal1 failure, Signal1 stFailure)
	{
		Hashtable data = new Hashtable();
		data.Add("playerId", playerId);
		data.Add("drinks", drinks.ToString());
		JsonRequest jsonRequest = new JsonRequest(success, failure, stFailure);
		jsonRequest.jsonRequestComplete.add(parseUpdateDrinksResponse);
		jsonRequest.jsonRequestFailed.add(parseUpdateDrinksFailure);
		jsonRequest.jsonRequestSTFailed.add(parseUpdateDrinksStFailure);
		jsonRequest.postRequest(updateDrinksUrl, data);
	}
	
	/// <summary>
	/// An exact "success" status gives true; nothing is dispatched without a success signal.
	/// </summary>
	public static void parseUpdateDisplayNameResponse(JSONClass json,
			                                          Signal1 success)
	{
		if (success != null)
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}
	
	/// <summary>
	/// Forwards the transport error text unchanged.
	/// </summary>
	public static void parseUpdateDisplayNameFailure(string error,
	                                              	 Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);
	}	
	
	/// <summary>
	/// Passes only the "error" field.
	/// </summary>
	public static void parseUpdateDisplayNameStFailure(JSONClass error,
	                                           		   Signal1 failure)
	{
        if (failure != null) failure.dispatch((string)error["error"]);
	}
		
	/// <summary>
	/// Same exact status rule.
	/// </summary>
	public static void parseUpdateCoachResponse(JSONClass json,	Signal1 success)
	{
		if (success != null)
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");
		}
	}
	
	public static void parseUpdateCoachFailure(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);
	}	

	public static void parseUpdateCoachStFailure(JSONClass error, Signal1 failure)
	{
		if (failure != null) failure.dispatch((string)error["error"]);
	}			
	
	/// <summary>
	/// Same exact status rule as the coach and name handlers.
	/// </summary>
	public static void parseUpdateDrinksResponse(JSONClass json, Signal1 success)
	{
		if (success != null)
		{
			var status = (string)json["status"];
			success.dispatch(status == "success");	
		}
	}
	
	public static void parseUpdateDrinksFailure(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);
	}	

	public static void parseUpdateDrinksStFailure(JSONClass error, Signal1 failure)
	{
		if (failure != null) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// Handles replies for every online login and for registration. With no playerId yet, the reply
	/// is a full player, which sets the id and the URLs. With an id already set, an empty status
	/// means a full player reply, and any other status is reduced to a success flag.
	/// </summary>
	public static void parseLoginResponse(JSONClass json, Signal1 success)
	{
		// Runs before the branch for each non-anonymous login reply, whatever the reply holds.
		if (!isAnonymous) App.Instance().storeManager.achievementService.achievementComplete("com.garteno.sticktennistour.welcome");
		// First login: the reply must carry the player's id, which becomes the id for every
		// per-player URL.
		if (string.IsNullOrEmpty(playerId))
		{
			try
			{
				playerId = (string)json["playerId"];
			}
			catch (Exception)
			{
				playerId = "test";
			}
			// The URLs are built before success is dispatched, so requests started from the
			// success handler already have per-player paths.
			AddPlayerIdToUrls();
			var player = STPlayer.parseJSON(json);
            player.isAnonymous = isAnonymous;
            player.isGarteNoAccount = isGarteNoAccount;
            // The flags are copied onto the player first and then reset, so the next login starts
            // from false.
            isAnonymous = false;
            isGarteNoAccount = false;
			player.syncRequired = false;
			if (!ReferenceEquals(player.avatar, null)) player.avatar.syncRequired = false;
			try
			{
				// The double cast checks the node's runtime type. If "purchases" is not a
				// JSONArray, the cast throws and the empty catch skips saving the segment without
				// stopping the login.
				App.Instance().storeManager.purchaseStore.saveUserSegment((JSONArray)(object)json["purchases"]);
			}
			catch(Exception)
			{
			}
			try
			{
				// If reading "exhibitionEvent" throws, the exception is swallowed and the rest of
				// the login goes on.
				App.Instance().storeManager.exhibitionService.lastPlayedMatchId = (string)json["exhibitionEvent"];
			}
			catch(Exception)
			{
			}
			
			if (!ReferenceEquals(success, null)) success.dispatch(player);
		}
		else
		{
			// Everything in this branch, including the id update, runs only when a success signal
			// was given.
			if (!ReferenceEquals(success, null))
			{
				var status = string.Empty;
				status = (string)json["status"];
				// An empty status means the reply is a full player record rather than a bare
				// status.
				if (string.IsNullOrEmpty(status))
				{
					var player = STPlayer.parseJSON(json);
					// A different id in the reply goes through updatePlayerId, so every per-player
					// URL is rebuilt for it.
					if (player.playerId != playerId) updatePlayerId(player.playerId);
					player.isAnonymous = isAnonymous;
					player.isGarteNoAccount = isGarteNoAccount;
					player.syncRequired = false;
					if (!ReferenceEquals(player.avatar, null)) player.avatar.syncRequired = false;
					try
					{
						App.Instance().storeManager.purchaseStore.saveUserSegment((JSONArray)(object)json["purchases"]);
					}
					catch(Exception)
					{
					}
					try
					{
						App.Instance().storeManager.exhibitionService.lastPlayedMatchId = (string)json["exhibitionEvent"];
					}
					catch(Exception)
					{
					}
					success.dispatch(player);
				}
				else success.dispatch(status.IndexOf ("success") > -1);
			}
		}
	}

	/// <summary>
	/// Turns a transport error into user-facing text, then resets both login flags so the next
	/// login starts clean.
	/// </summary>
	public static void parseLoginError(string error, Signal1 failure)
	{
		// When the error text contains a fixed host fragment, the internet-unavailable warning
		// replaces it.
		if (error.IndexOf ("http://www.gamestudio.example".Substring(7)) > -1) error = StringsStore.Get("internetUnavailableWarning");
		else
		{
			// Otherwise the error text is used as a strings key. A known key gives its localized
			// text; an unknown key gives an empty lookup, and the generic serverError text is used
			// instead.
			var localizedMessage = StringsStore.Get(error);
			error = (!string.IsNullOrEmpty (localizedMessage) ? localizedMessage : StringsStore.Get("serverError"));
		}
        isAnonymous = false;
        isGarteNoAccount = false;
		if (failure != null) failure.dispatch(error);
	}

	/// <summary>
	/// Exact "success" gives true.
	/// </summary>
	public static void parseFriendShipStatusResponse(JSONClass json, Signal1 success)
	{
        if (success != null) success.dispatch((string) json["status"] == "success");
	}
	
	public static void parseFriendShipStatusError(string error, Signal1 failure)
	{
        if (!ReferenceEquals(failure, null)) failure.dispatch(error);
	}
	
	public static void parseFriendShipStatusStFailure(JSONClass error, Signal1 failure)
	{
        if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]);
	}
		
	/// <summary>
	/// The failure signal receives either an STPlayer, when the reply carries a "conflict" object,
	/// or the plain error string. Receivers must check which type arrived. The flags are reset
	/// after either outcome.
	/// </summary>
	public static void parseLoginStFailure(JSONClass error, Signal1 failure)
	{
		string errorMessage = default(string);
		try
		{
			errorMessage = (string)error["error"];
			// The cast through object checks the runtime type. A node that is not a JSONClass
			// makes it throw, sending control to the catch, while a null node takes the plain
			// message path.
			var conflict = (JSONClass)(object)error["conflict"];
			if (conflict != null)
			{
				STPlayer player = STPlayer.parseJSON(conflict);
				// str keeps the whole error reply as text alongside the parsed conflicting player.
				player.str = error.ToString();
				player.isAnonymous = isAnonymous;
				player.isGarteNoAccount = isGarteNoAccount;
				if (!ReferenceEquals(failure, null)) failure.dispatch(player);
			}
			else 
				if (!ReferenceEquals(failure, null)) failure.dispatch(errorMessage);
		}
		catch (Exception e1)
		{
			Debug.LogError(e1);
			// The message is dispatched only if it was read before the exception.
			if (!ReferenceEquals(failure, null) && !ReferenceEquals(errorMessage, null))
				failure.dispatch(errorMessage);
		}
        isAnonymous = false;
        isGarteNoAccount = false;
	}

	/// <summary>
	/// Mirrors the first-login branch of parseLoginResponse without the achievement, purchase or
	/// exhibition steps. isGarteNoAccount is left alone, and a later reply is judged by an exact
	/// "success" status.
	/// </summary>
	public static void parseOfflineLoginResponse(JSONClass json,
			                                     Signal1 success)
	{
		var app = App.Instance ();
		if (string.IsNullOrEmpty(playerId))
		{
			try
			{
				playerId = (string)json["playerId"];
			}
			catch (Exception)
			{
				playerId = "test";
			}
			AddPlayerIdToUrls();
			var player = STPlayer.parseJSON(json);
			// The flag is copied only when true, so a player parsed with isAnonymous already set
			// keeps it.
			if (isAnonymous) player.isAnonymous = isAnonymous;
            isAnonymous = false;
			player.syncRequired = false;
            if (!ReferenceEquals(player.avatar, null)) player.avatar.syncRequired = false;
			if (!ReferenceEquals(success, null)) success.dispatch(player);
		}
		else
		{
			if (!ReferenceEquals(success, null))
			{
				var status = (string)json["status"];
				success.dispatch(status == "success");
			}
		}
	}

	/// <summary>
	/// Resets only isAnonymous before passing the error on unchanged.
	/// </summary>
	public static void parseOfflineLoginError(string error, Signal1 failure)
	{
		Debug.Log(error);
        isAnonymous = false;
        if (failure != null) failure.dispatch(error);
	}

	/// <summary>
	/// A reply without a "conflict" object is passed on as its plain error message, as in
	/// parseLoginStFailure.
	/// </summary>
	public static void parseOfflineLoginStFailure(JSONClass error,
	                                              Signal1 failure)
	{
        // The as cast gives null instead of throwing when "conflict" is missing or not an object,
        // which routes such replies to the plain message path. isAnonymous is reset first,
        // whatever the outcome.
        isAnonymous = false;
		JSONClass conflict = error["conflict"] as JSONClass;
		if (conflict == null) { if (!ReferenceEquals(failure, null)) failure.dispatch((string)error["error"]); return; }
		STPlayer player = STPlayer.parseJSON(conflict);
		player.str = error.ToString();
		if (!ReferenceEquals(failure, null)) failure.dispatch(player);
	}

	/// <summary>
	/// Followers are kept in reply order in a List, not keyed by id, so repeated players are kept.
	/// </summary>
	public static void parseFetchPlayerFollowersResponse(JSONArray json,
			                                             Signal1 success)
	{
		var followers = new List<STFriend>();
		STFriend follower;
		foreach (JSONClass curPlayer in json)
		{
			follower = STFriend.parseJSON(curPlayer);
			followers.Add(follower);
		}
		if (success != null) success.dispatch(followers);
	}
	
	public static void parseFetchPlayerFollowersError(string error,
	                                           		  Signal1 failure)
	{
        if (failure != null) failure.dispatch(error);
	}
	
	public static void parseFetchPlayerFollowersStFailure(JSONClass error,
	                                           		      Signal1 failure)
	{
		if (failure != null) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// The reply to a follow request is the resulting list of followed players, each parsed as
	/// STFriend.
	/// </summary>
	public static void parseFollowAPlayerResponse(JSONArray json,	Signal1 success)
	{
		var followers = new List<STFriend>();
		foreach (JSONClass curPlayer in json)
		{
			followers.Add(STFriend.parseJSON(curPlayer));
		}
		if (success != null) success.dispatch(followers);
	}
	
	public static void parseFollowAPlayerError(string error, Signal1 failure)
	{
        Debug.Log(error);
        if (failure != null) failure.dispatch(error);
	}

	public static void parseFollowAPlayerStFailure(JSONClass error,
	                                               Signal1 failure)
	{
        if (failure != null) failure.dispatch((string)error["error"]);
	}

	/// <summary>
	/// The caller owns the request. All six purchase fields go into the body, and the fixed path
	/// means this works without a player id.
	/// </summary>
	public static void validatePurchase(string receipt, string store, string signature,
	                                    string userId, string productId, bool isBase64Encoded, JsonRequest request)
	{
		request.jsonRequestComplete.add(parseValidatePurchaseResponse);
		request.jsonRequestFailed.add(parseValidatePurchaseError);
		request.jsonRequestSTFailed.add(parseValidatePurchaseStFailure);
		Hashtable data = new Hashtable();
		data["receipt"] = receipt;
		data["store"] = store;
		data["signature"] = signature;
		data["userId"] = userId;
		data["productId"] = productId;
		data["isBase64Encoded"] = isBase64Encoded;
		request.postRequest(validatePurchaseUrl, data);
	}
	
	/// <summary>
	/// The exact text "success" gives true.
	/// </summary>
	public static void parseValidatePurchaseResponse(JSONClass json, Signal1 success)
	{
		var status = (string)json["status"];
		if (success != null) success.dispatch(status == "success");	
	}
	
	public static void parseValidatePurchaseError(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);	
	}
	
	public static void parseValidatePurchaseStFailure(JSONClass error, Signal1 failure)
	{
		if (failure != null) failure.dispatch((string)error["error"]);	
	}
	
	/// <summary>
	/// The caller owns the request. The body identifies the user and the push channel, and the
	/// fixed path needs no player id.
	/// </summary>
	public static void registerPushNotification(string userId, string pushId, string pushService,
	                                            string appId, string language, JsonRequest request)
	{
		request.jsonRequestComplete.add(parseRegisterPushNotification);
		request.jsonRequestFailed.add(parseRegisterPushNotificationError);
		request.jsonRequestSTFailed.add(parseRegisterPushNotificationStFailure);
		Hashtable data = new Hashtable();
		data["userId"] = userId;
		data["pushId"] = pushId;
		data["pushService"] = pushService;
		data["appId"] = appId;
		data["language"] = language;
		request.postRequest(registerPushNotificationUrl, data);
	}
	
	/// <summary>
	/// The exact text "success" gives true; any other status gives false.
	/// </summary>
	public static void parseRegisterPushNotification(JSONClass json, Signal1 success)
	{
		var status = (string)json["status"];
		if (success != null) success.dispatch(status == "success");	
	}
	
	public static void parseRegisterPushNotificationError(string error, Signal1 failure)
	{
		if (failure != null) failure.dispatch(error);	
	}
	
	public static void parseRegisterPushNotificationStFailure(JSONClass error, Signal1 failure)
	{
		if (failure != null) failure.dispatch((string)error["error"]);	
	}
}
