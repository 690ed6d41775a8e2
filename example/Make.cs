// The one small helper that builds the scenes' and prefabs' objects in code, as the editor would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Make
{
    // A child object (or a root when parent is null) with the given components.
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var g = new GameObject(name);
        if (parent)
            g.transform.SetParent(parent, false);
        foreach (var t in components)
            g.AddComponent(t);
        return g;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent).AddComponent<T>();

    public static GameObject At(this GameObject g, float x, float y, float z = 0)
    {
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        var i = Add<Image>(name, parent);
        i.sprite = Sprite(name);
        return i;
    }

    // A button with its image; the listener is what the prefab's OnClick list would hold.
    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        var b = Image(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    public static Slider Slider(string name, Transform parent) => Add<Slider>(name, parent);

    // Blank placeholders for the art and the audio (a second of silence).
    public static Sprite Sprite(string name) => new Sprite { name = name };
    public static AudioClip Clip(string name) => new AudioClip { name = name, length = 1 };

    // Sets fields by name at any access level, as the inspector sets serialized fields.
    public static T Set<T>(this T target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(f.IsStatic ? null : target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
