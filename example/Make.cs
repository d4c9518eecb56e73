using System;
using System.Reflection;
using UnityEngine;

// Small helpers the scene builders use to make objects as a scene file would hold them.
public static class Make
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component
    {
        return Obj(name, parent, x, y, z).AddComponent<T>();
    }

    // A private [SerializeField] as the scene file sets it.
    public static void Field(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
    }

    public static Sprite Sprite(string name)
    {
        return UnityEngine.Sprite.Create(name);
    }
}
