// Scene-building helpers for the example: what the Unity editor does when it saves a scene or a prefab
// (objects, components, serialized fields, blank placeholder art), done in code. Shared by every scene builder.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    // A GameObject named `name` under `parent` (null: scene root), parented before its components are added
    // (so a child of a prefab is a template from its first component on).
    public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    // The same, returning the one component asked for.
    public static T Add<T>(string name, GameObject parent) where T : Component => Obj(name, parent).AddComponent<T>();

    // Prefabs are templates outside every scene: made once, and again after a Host.Reset destroyed them.
    public static GameObject Cached(ref GameObject field, Func<GameObject> make) => field != null ? field : (field = make());

    // A prefab root (a template outside every scene).
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = Host.CreatePrefab(name);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    // A UI object: RectTransform first.
    public static GameObject UI(string name, GameObject parent, params Type[] components)
    {
        var go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    // A Canvas root tagged Canvas.
    public static Canvas CanvasRoot(string name = "Canvas", GameObject parent = null)
    {
        var go = UI(name, parent);
        go.tag = Tags.Canvas;
        return go.AddComponent<Canvas>();
    }

    public static GameObject Panel(string name, GameObject parent) =>
        Image(name, parent).gameObject;

    public static Image Image(string name, GameObject parent, Sprite sprite = null)
    {
        var img = UI(name, parent).AddComponent<Image>();
        img.sprite = sprite ?? Sprite(name);
        return img;
    }

    public static Text Text(string name, GameObject parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A Button (or a subclass, T) with its Image (the target graphic) and, when `label` is given, a child "Text".
    public static Button Button(string name, GameObject parent, string label = null) => Button<Button>(name, parent, label);
    public static T Button<T>(string name, GameObject parent, string label = null) where T : Button
    {
        var img = Image(name, parent);
        var b = img.gameObject.AddComponent<T>();
        b.targetGraphic = img;
        if (label != null) Text("Text", img.gameObject, label);
        return b;
    }

    // A Toggle with its background Image (the target graphic) and, when `label` is given, a child "Label".
    public static Toggle Toggle(string name, GameObject parent, string label = null)
    {
        var bg = Image(name, parent);
        var t = bg.gameObject.AddComponent<Toggle>();
        t.targetGraphic = bg;
        if (label != null) Text("Label", bg.gameObject, label);
        return t;
    }

    // Blank placeholder art: plain named asset objects.
    public static Sprite Sprite(string name) => new Sprite { name = name };
    public static AudioClip Clip(string name) => new AudioClip { name = name };
    public static Material Material(string name) => new Material((Shader)null) { name = name };

    // Sets a serialized field (public or private, declared on the type or a base) by name.
    public static T Set<T>(T target, string field, object value)
    {
        Field(target.GetType(), field).SetValue(target, value);
        return target;
    }

    static FieldInfo Field(Type type, string field)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return f;
        throw new MissingFieldException(type.Name, field);
    }

    public static AnimationCurve Curve(params float[] timeValuePairs)
    {
        var keys = new Keyframe[timeValuePairs.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1]);
        return new AnimationCurve(keys);
    }

    // A UI object's size (RectTransform.sizeDelta).
    public static GameObject Size(this GameObject go, float w, float h)
    {
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        return go;
    }

    // Position / rotation shorthands for placing objects.
    public static GameObject At(this GameObject go, float x, float y, float z, float yaw = 0)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        if (yaw != 0) go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }
}
