// Stand-in for the reward-video ads SDK's component on the "RewardVideo" prefab, which takes the
// game's SendMessage calls. No ad network is reached here, so no video is ever available: each
// request is answered with the not-available result on the caller's onRewardVideoCallback.
using System.Collections.Generic;

public class RewardVideoSDK : UnityEngine.MonoBehaviour
{
    // The result code the game reads as "no video to show" (RewardVideoService).
    private const int notAvailable = 2;

    // The SDK ships the "RewardVideo" prefab: its component goes on the blank prefab the engine loads.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void registerPrefab()
    {
        UnityEngine.EngineLoop.pluginPrefabBuilders["RewardVideo"] = prefab => prefab.AddComponent<RewardVideoSDK>();
    }

    public void Init(Dictionary<string, string> parameters)
    {
    }

    public void RequestAndShowRewardVideo(object caller)
    {
        caller.GetType().GetMethod("onRewardVideoCallback").Invoke(caller, new object[] { notAvailable });
    }
}
