/*
 * GET lazily creates one PluginObject_Android and returns that same instance on later calls. In
 * the base class every virtual is empty, except CheckSigniture, which returns true. The Android
 * subclass gets Unity's current activity and hands it once to a Java helper class through
 * SetContext. Its CheckSigniture then asks that helper's checkAppSignature with a fixed string,
 * and returns false when no activity is available.
 */
using System;
using UnityEngine;

/* common interface class */
public class PluginObject
{
    public static PluginObject GET
    {
        get
        {
            if(_get == null)
                _get = new PluginObject_Android();
            return _get;
        }
    }

    public virtual void SmartPassCheckLicense(Action<int, string> action)
    {

    }

    public virtual void CallbackAction(string value)
    {

    }

    public virtual bool CheckSigniture()
    {
        return true;
    }

    public virtual void SmartPassShowAD()
    {

    }

    static PluginObject _get = null;
}


public class PluginObject_Android : PluginObject
{
    static AndroidJavaObject _activity = null;
    /// <summary>
    /// Cached after the first lookup, so SetContext is called at most once per successful lookup.
    /// </summary>
    public static AndroidJavaObject ACTIVITY
    {
        get
        {
            if(_activity == null)
            {
                using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    _activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    using(AndroidJavaClass childActivity = new AndroidJavaClass("com.dravitix.buffprotect.BuffProtectActivity"))
                    {
                        childActivity.CallStatic("SetContext", _activity, "com.dravitix.myoasis");
                    }
                }
            }
            return _activity;
        }
    }

    public override bool CheckSigniture()
    {
        AndroidJavaObject activity = ACTIVITY;
        if(activity == null)
            return false;
        
        using(AndroidJavaClass childActivity = new AndroidJavaClass("com.dravitix.buffprotect.BuffProtectActivity"))
        {
            if(childActivity.CallStatic<bool>("checkAppSignature", "YOUR_APP_SIGNATURE"))
            {
                return true;
            }
        }
        return false;
    }
}
