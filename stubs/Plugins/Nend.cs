// Stand-in for the native ad plug-in: an ad component whose load is only logged, its view component, and the log level setting.
using UnityEngine;

namespace NendUnityPlugin.AD.Native
{
    public class NendAdNative : MonoBehaviour
    {
        public void LoadAd()
        {
            Debug.Log("[Ads] native ad loaded");
        }
    }

    public class NendAdNativeView : MonoBehaviour
    {
    }
}

namespace NendUnityPlugin.AD.Native.Utils
{
    public static class NendAdLogger
    {
        public enum NendAdLogLevel { Info }

        public static NendAdLogLevel LogLevel { get; set; }
    }
}
