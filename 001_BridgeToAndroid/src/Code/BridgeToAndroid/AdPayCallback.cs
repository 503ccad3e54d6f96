/*
 * Forwards the third field of a comma-separated result string to a one-shot handler, but only when
 * the first field is "1". A handler set with SetCallback runs at most once and is cleared after
 * that.
 */
using UnityEngine;

public class AdPayCallback : MonoBehaviour
{
    private System.Action<string> callback;

    private static AdPayCallback instance;

    public static AdPayCallback Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        Debug.Log("+++AdPayCallback Awake: ");
        // The object that woke most recently replaces any earlier instance.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdPayCallback handleResult: " + result);
        if (!string.IsNullOrEmpty(result))
        {
            string[] results = result.Split(',');
            // For example, "1,7,abc" passes "abc" to the handler. Other status values leave the
            // handler set.
            if (results[0].Equals("1"))
            {
                Debug.Log("+++AdPayCallback payid : " + results[1]);
                Debug.Log("+++AdPayCallback payStr : " + results[2]);
                if (callback != null)
                {
                    callback(results[2]);
                    // Clearing the handler stops a repeated result from firing it again.
                    callback = null;
                }

            }
        }

    }
    public void SetCallback(System.Action<string> action)
    {
        callback = action;
    }
}
