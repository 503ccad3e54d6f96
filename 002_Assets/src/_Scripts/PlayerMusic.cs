/*
 * Asks an Android Java plugin, through a static call, whether music is currently playing.
 */
using UnityEngine;

public class PlayerMusic : MonoBehaviour
{
    public static bool IsMusicActive()
    {
        using (AndroidJavaClass plugin = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin"))
        {
            return plugin.CallStatic<bool>("isMusicActive");
        }
    }
}
