/*
 * Lazily created process-wide holder for avatar textures; AddAvatar skips a texture the list
 * already contains, so each is kept once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarsCache
{
    private static AvatarsCache _Instance;
    private List<Texture2D> _Avatars = new List<Texture2D>();

    public static AvatarsCache Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = new AvatarsCache();
            return _Instance;
        }
    }

    public void AddAvatar(Texture2D avatar)
    {
        if (!_Avatars.Contains(avatar))
            _Avatars.Add(avatar);
    }
}
