/*
 * Registers a device push id with a notification server through one static JsonRequest and records
 * whether that sync still needs doing. registerUser maps the platform and issues the call. Its
 * outcome handlers store a pushNotificationSyncRequired flag in the settings store, fire a static
 * success or failure signal and release the request.
 */
using UnityEngine;
using SimpleJSON;


[System.Serializable]
public class PushNotificationService {
	[System.NonSerialized]
	private const string userUrl = "http://api.example/api/tennis/notification/user";
	[System.NonSerialized]
	public static Signal0 userPushRegisterationSuccess = new Signal0();
	[System.NonSerialized]
	public static Signal0 userPushRegisterationFailed = new Signal0();
	[System.NonSerialized]
	private static JsonRequest registerUserRequest;

	public static void registerUser(string userId, string pushId, string language)
	{
		// Nothing is sent and no signal fires for an empty push id or for a platform other than
		// ios or android.
		if (string.IsNullOrEmpty(pushId)) return;
		string platform;
		if (AppConfig.platform == "ios" ) {
			platform = "apple";
		} else if (AppConfig.platform == "android" ) {
			platform = "google";
		} else {
			return;
		}
		// A second call before the reply detaches the first request's listeners and replaces
		// the stored request.
		if (registerUserRequest != null) removeAllListeners();
		registerUserRequest = new JsonRequest ();
		registerUserRequest.jsonRequestComplete.add(new System.Action<object>(registerUserComplete));
		registerUserRequest.jsonRequestFailed.add(new System.Action<object>(registerUserFailed)); 
		// Both failure kinds share one handler, so callers see a single failure signal.
		registerUserRequest.jsonRequestSTFailed.add(new System.Action<object>(registerUserFailed));
		Server.registerPushNotification(userId, pushId, platform, "com.garteno.sticktennistour", language, registerUserRequest);
	}

	public static bool isSyncRequired() 
	{
		// True when the last stored outcome was a failure, because a later success resets the flag
		// to 0.
		return App.Instance().storeManager.settingsStore.retrieve("pushNotificationSyncRequired") == 1;
	}

	private static void registerUserComplete(object data) 
	{
		App.Instance().storeManager.settingsStore.store("pushNotificationSyncRequired", 0);
		userPushRegisterationSuccess.dispatch();
		removeAllListeners();
	}

	private static void registerUserFailed(object data) 
	{
		App.Instance().storeManager.settingsStore.store("pushNotificationSyncRequired", 1);
		userPushRegisterationFailed.dispatch();
		removeAllListeners();
	}
	
	private static void removeAllListeners() 
	{
		registerUserRequest.jsonRequestComplete.removeAll();
		registerUserRequest.jsonRequestFailed.removeAll(); 
		registerUserRequest.jsonRequestSTFailed.removeAll();
		registerUserRequest = null;
	}
}
