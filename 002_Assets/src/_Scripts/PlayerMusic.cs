using UnityEngine;

public class PlayerMusic : MonoBehaviour
{
    public static bool IsMusicActive()
    {
        using (AndroidJavaClass helloPlugin = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin"))
        {
            return helloPlugin.CallStatic<bool>("isMusicActive");
        }
    }
}
