// Stand-in for the permissions component on the "Facebook" prefab (the glue to the Facebook SDK).
// No Facebook service is reached here, so no permission is ever granted.
public class RequiredFBPermissions : UnityEngine.MonoBehaviour
{
    public enum PermissionTypes
    {
        None,
        UserFriends,
        Publish
    }

    public PermissionTypes requiredPermission;
    public bool userFriendsGranted;
    public bool publishActionsGranted;

    /// <summary>
    /// Which permission a scene needs is the prefab's own setting; this one sets none for any scene.
    /// </summary>
    public PermissionTypes getPermissionRequired(string sceneName)
    {
        requiredPermission = PermissionTypes.None;
        return requiredPermission;
    }

    // Permissions are never granted here, so asking for them changes nothing.
    public void getPermissions()
    {
    }

    public void requestPublishPermissions()
    {
    }

    public void requestUserFriendsPermissions()
    {
    }
}
