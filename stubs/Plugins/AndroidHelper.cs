// Plain stand-in for the native billing plugin's Android bridge: the IapManager Java object (statics kept in memory).
using UnityEngine;

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject() => new AndroidJavaObject("IapManager");
}
