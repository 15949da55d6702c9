/*
 * Shows a message to the player. On Android it raises a long native toast through the Java bridge.
 * On other platforms it falls back to GameManager.TipsBox.
 */
using UnityEngine;

public class AndroidMgr
{
    public static void ShowAndroidMessage(string message)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unityPlayerJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayerJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass JavaToast = new AndroidJavaClass("android.widget.Toast");
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            // Android toasts must be created and shown on the UI thread, so the work is posted
            // with runOnUiThread instead of running on Unity's thread.
            currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(delegate
            {
                AndroidJavaObject toast = JavaToast.CallStatic<AndroidJavaObject>("makeText", context, message, JavaToast.GetStatic<int>("LENGTH_LONG"));
                toast.Call("show");
            }));
        }
        else
        {
            // Outside Android, the scene needs an object tagged GameManager that carries a
            // GameManager component; if there is none, this lookup returns null and the next line
            // throws.
            GameObject GameManager = GameObject.FindGameObjectWithTag("GameManager");
            GameManager.GetComponent<GameManager>().TipsBox(message);
        }
    }
}
