// Stand-in for Stan's Assets Android Native (no Android here): shares and dialogs are printed, and every permission is granted.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

public enum AN_Permission
{
    WRITE_EXTERNAL_STORAGE,
    READ_EXTERNAL_STORAGE,
}

public enum AN_PermissionState
{
    PermissionGranted,
    PermissionDenied,
}

public class AN_GrantPermissionsResult
{
    readonly Dictionary<AN_Permission, AN_PermissionState> requestedPermissionsState;

    public AN_GrantPermissionsResult(Dictionary<AN_Permission, AN_PermissionState> requestedPermissionsState)
    {
        this.requestedPermissionsState = requestedPermissionsState;
    }

    public bool IsFailed { get { return false; } }

    public Dictionary<AN_Permission, AN_PermissionState> RequestedPermissionsState { get { return requestedPermissionsState; } }
}

public class PermissionsManager : Singleton<PermissionsManager>
{
    public static event Action<AN_GrantPermissionsResult> ActionPermissionsRequestCompleted;

    public static bool ShouldShowRequestPermission(AN_Permission permission)
    {
        return false;
    }

    public static bool IsPermissionGranted(AN_Permission permission)
    {
        return true;
    }

    public void RequestPermissions(params AN_Permission[] permissions)
    {
        var states = new Dictionary<AN_Permission, AN_PermissionState>();
        foreach (AN_Permission permission in permissions)
            states[permission] = AN_PermissionState.PermissionGranted;

        // The completed event is raised before RequestPermissions returns; on an Android device
        // the answer comes later, after the user has responded to the system permission dialog.
        if (ActionPermissionsRequestCompleted != null)
            ActionPermissionsRequestCompleted(new AN_GrantPermissionsResult(states));
    }
}

public enum InstagramPostResult
{
    Success,
    Failed,
}

public class AndroidInstagramManager : Singleton<AndroidInstagramManager>
{
    public static Action<InstagramPostResult> OnPostingCompleteAction = delegate { };

    public void Share(Texture2D image, string message)
    {
        Console.WriteLine("Share to Instagram: " + message);
        OnPostingCompleteAction(InstagramPostResult.Success);
    }
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
    {
        Console.WriteLine("Share (" + caption + (string.IsNullOrEmpty(packageNamePattern) ? "" : ", app " + packageNamePattern) + "): " + message);
    }
}

public enum AndroidDialogResult
{
    CLOSED,
}

// A native dialog: printed when created; it reports closed on the next frame, once the caller has subscribed, and goes away.
public class AndroidMessage : MonoBehaviour
{
    public event Action<AndroidDialogResult> ActionComplete = delegate { };

    public static AndroidMessage Create(string title, string message)
    {
        Console.WriteLine("Dialog: " + title + "\n" + message);
        return new GameObject("AndroidPopUp").AddComponent<AndroidMessage>();
    }

    void Update()
    {
        ActionComplete(AndroidDialogResult.CLOSED);
        Destroy(gameObject);
    }
}
