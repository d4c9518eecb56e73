using System;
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

    public static Sprite Sprite(string name)
    {
        return UnityEngine.Sprite.Create(name);
    }
}
