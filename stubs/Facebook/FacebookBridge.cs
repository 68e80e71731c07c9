// Stand-in for the Facebook SDK glue on the "Facebook" prefab, which takes the game's SendMessage
// calls and answers on the object registered for each reply. No Facebook service is reached here:
// sign-in is never granted, the friends list is refused and nothing is posted.
using System.Collections.Generic;

public class FacebookBridge : UnityEngine.MonoBehaviour
{
    // The login result codes the game's social services use (SocialService.loginError).
    private const int loginError = 2;

    // The SDK ships the "Facebook" prefab: its parts go on the blank prefab the engine loads.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void registerPrefab()
    {
        UnityEngine.EngineLoop.pluginPrefabBuilders["Facebook"] = prefab =>
        {
            prefab.AddComponent<FacebookBridge>();
            prefab.AddComponent<RequiredFBPermissions>();
        };
    }

    private object loginTarget;
    private object logoutTarget;
    private object friendsTarget;
    private object screenshotTarget;

    public void onLoginCallback(object target)
    {
        loginTarget = target;
    }

    public void onLogOutCallBack(object target)
    {
        logoutTarget = target;
    }

    public void onFriendsCallback(object target)
    {
        friendsTarget = target;
    }

    public void onScreenshotPostedCallback(object target)
    {
        screenshotTarget = target;
    }

    public void login(Dictionary<string, string> parameters)
    {
        reply(loginTarget, "authenticateLoginResponse", loginError);
    }

    public void LogOut()
    {
        reply(logoutTarget, "logoutCallBack", true);
    }

    // No one is signed in, so there is no player data to fill in.
    public void SetPlayerData(List<string> playerData)
    {
    }

    public void fetchFriends()
    {
        reply(friendsTarget, "fetchFriendsResponse", null);
    }

    public void TakeScreenshotAndPost(Dictionary<string, object> settings)
    {
        reply(screenshotTarget, "screenshotPostedResponse", "FBPublishPermissionsNotGranted");
    }

    private static void reply(object target, string method, object value)
    {
        if (target != null)
        {
            target.GetType().GetMethod(method).Invoke(target, new[] { value });
        }
    }
}
