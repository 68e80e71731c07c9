// Stand-in for the MoPub ads SDK's loader component, which brings the SDK's manager into the
// scene. There is no SDK behind it here.
public class MoPubManagerLoader : UnityEngine.MonoBehaviour
{
}
