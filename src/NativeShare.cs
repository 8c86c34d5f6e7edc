/*
 * Opens the Android share chooser for a PNG file plus text, using Unity's Java bridge to build an
 * ACTION_SEND intent. Share catches any exception and only logs its message, so callers never see
 * a failure.
 */
using UnityEngine;

public class NativeShare
{
    public void Share(string text, string path, string title = "", string url = "")
    {
        try
        {
            ShareAndroid(text, path, title);
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }

    private void ShareAndroid(string text, string path, string title)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        // The path gets the file scheme prepended, so it must be an absolute path on the device's
        // file system.
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        // The type is set to PNG before the text extra is added, so the intent carries both the
        // image stream and the text.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // The chooser wraps the intent so the user picks the receiving app, with title as its
        // heading, and it is started from Unity's current activity.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, title);
        currentActivity.Call("startActivity", chooser);
    }
}
