using UnityEngine;
using System;

[Serializable]
public class LocalizedText
{
    public string id; // id текста
    public string text; // текст
    public float size_mod = 1f; // модификатор размера
}
