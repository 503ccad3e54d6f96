using UnityEngine;

public class PlayerMusic : MonoBehaviour
{
    public static bool IsMusicActive()
    {
        AndroidJavaClass helloPlugin = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin");
        return helloPlugin.CallStatic<bool>("isMusicActive");
    }
}
