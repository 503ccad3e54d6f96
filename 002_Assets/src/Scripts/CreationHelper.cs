/*
 * Creates GameObjects, either empty ones carrying one new component or copies of a prefab given
 * directly or loaded from Resources by path. Path and generic overloads delegate to SpawnLocal or
 * Spawn and fetch the requested component from the copy's root; SpawnLocal places it relative to
 * an optional parent, Spawn in world space.
 */
using UnityEngine;

public static class CreationHelper
{
    public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
    {
        // The object is named after the component type's full name, including any namespace.
        GameObject gameObject = new GameObject(typeof(T).ToString());
        gameObject.transform.parent = anchor;
        return gameObject.AddComponent<T>();
    }

    public static GameObject SpawnLocal(Object prefab, Transform anchor, Vector3 pos = default(Vector3))
    {
        // The prefab must be a GameObject, or the cast yields null and the transform access below
        // fails.
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        if (anchor != null)
        {
            gameObject.transform.parent = anchor;
        }
        // Set after parenting so pos is an offset from the anchor; with no anchor it equals the
        // world position.
        gameObject.transform.localPosition = pos;
        return gameObject;
    }

    public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = default(Vector3))
    {
        return SpawnLocal(Resources.Load(prefabPath), anchor, pos);
    }

    public static T SpawnLocal<T>(Object prefab, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
    {
        return SpawnLocal(prefab, anchor, pos).GetComponent<T>();
    }

    public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
    {
        return SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
    }

    public static T Spawn<T>(string prefabPath, Vector3 pos = default(Vector3)) where T : Component
    {
        return Spawn<T>(Resources.Load(prefabPath), pos);
    }

    public static T Spawn<T>(Object prefab, Vector3 pos = default(Vector3)) where T : Component
    {
        GameObject gameObject = Object.Instantiate(prefab) as GameObject;
        gameObject.transform.position = pos;
        return gameObject.GetComponent<T>();
    }
}
