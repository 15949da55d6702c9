// Stand-in for Unity's Android bridge and the phone's Java side behind it: the Java classes and
// methods the game calls, answered from this machine (its id and MAC address). Callbacks go back
// into the game as the Java side sends them, by UnitySendMessage(object, method, argument). The
// WeChat sign-in and the real-name form of the shell are stood in for here too.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Sends every call, static call and field read to Phone.Call, which picks its answer by the
    /// target's class name joined to the member name; objects it returns carry bare names such as
    /// activity or toast, so calls on them land in the same switch.
    /// </summary>
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal string className;
        internal object value;

        /// <summary>
        /// Constructor arguments are dropped here, where Unity passes them to the Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Phone.Call(this, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Phone.Call(this, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Phone.Call(this, methodName, args);
        }

        /// <summary>
        /// A field read goes through the same switch as a method call, with no arguments, instead
        /// of reading a Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return (T)Phone.Call(this, fieldName, new object[0]);
        }

        /// <summary>
        /// Does nothing here; Unity frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    static class Phone
    {
        public static readonly string androidId = AndroidId();
        public static readonly string mac = NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
            .Select(n => string.Join(":", n.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("x2"))))
            .FirstOrDefault() ?? "02:00:00:00:00:00";

        static string AndroidId()
        {
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
            return (id.Length >= 16 ? id : Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)))).Substring(0, 16).ToLowerInvariant();
        }

        public static object Call(AndroidJavaObject target, string method, object[] args)
        {
            switch (target.className + "." + method)
            {
                case "com.selviro.adunitylib.Unity2AndroidAD.GetPhoneBaseData":
                    return androidId + "," + mac;
                case "com.selviro.adunitylib.Unity2AndroidAD.LoadBaiDuReward":
                case "com.selviro.adunitylib.Unity2AndroidAD.LoadKsRewardAd":
                case "com.selviro.adunitylib.Unity2AndroidAD.LoadBaiDuIntersititialAd":
                    Debug.Log("[android] " + method + " " + string.Join(",", args));
                    return null;
                case "com.selviro.adunitylib.Unity2AndroidAD.ShowBaiDuReward":
                case "com.selviro.adunitylib.Unity2AndroidAD.ShowKuaiShouRewardAdv":
                    Debug.Log("[android] " + method + ": the video plays through");
                    Player.Post("YFAdvMgr", "CallReward", "");
                    Player.Post("YFAdvMgr", "CloseAdToServer", "");
                    return null;
                case "com.selviro.adunitylib.Unity2AndroidAD.ShowBaiDuIntersititialAd":
                    Debug.Log("[android] " + method);
                    Player.Post("YFAdvMgr", "AddFullAdToServer", "3,3");
                    return null;
                case "com.selviro.adunitylib.Unity2AndroidAD.ShowKuaiShouInterstitialAd":
                    Debug.Log("[android] " + method);
                    Player.Post("YFAdvMgr", "AddFullAdToServer", "3,5");
                    return null;
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject("activity");
                case "activity.SdkLogin":
                    // 本机的微信账号授权，回调一个code
                    Debug.Log("[android] WeChat sign-in");
                    Player.Post("GameManager", "CallbackWxLogin", "wx" + androidId);
                    return null;
                case "activity.VisitorsLogin":
                    Player.Post("GameManager", "CallbackVisitorsLogin", mac + "," + androidId);
                    return null;
                case "activity.RealnameLogin":
                    Debug.Log("[android] the real-name form is up: an adult answers `send GameManager ReadyToLogin <device>`, a minor `send GameManager StopLogin <underagetype,start,end,logintype>`");
                    return null;
                case "activity.getApplicationContext":
                    return new AndroidJavaObject("context");
                case "activity.getContentResolver":
                    return new AndroidJavaObject("resolver");
                case "activity.runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    return null;
                case "android.widget.Toast.LENGTH_LONG":
                    return 1;
                case "android.widget.Toast.makeText":
                    return new AndroidJavaObject("toast") { value = args[1] };
                case "toast.show":
                    Debug.Log("[toast] " + target.value);
                    return null;
                case "android.provider.Settings$Secure.getString":
                    return androidId;
                default:
                    throw new AndroidJavaException("java.lang.NoSuchMethodError: " + target.className + "." + method);
            }
        }
    }
}
