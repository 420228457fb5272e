// Stand-in for the LeanTween plug-in: reads and writes the alpha of what an object shows: a component's colour
// (sprite, UI graphic, text), a CanvasGroup's alpha, or a renderer's material colour; children included.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

internal static class LTAlpha
{
    static readonly Dictionary<Type, PropertyInfo> holders = new Dictionary<Type, PropertyInfo>();

    static PropertyInfo Holder(Type type)
    {
        if (holders.TryGetValue(type, out PropertyInfo p)) return p;
        // Any component with a public, readable and writable color or alpha property is found here
        // by reflection, so a Light's colour also takes the alpha, which LeanTween's own alpha
        // tween leaves alone.
        p = Writable(type, "color", typeof(Color)) ?? Writable(type, "alpha", typeof(float));
        holders[type] = p;
        return p;
    }

    static PropertyInfo Writable(Type type, string name, Type valueType)
    {
        PropertyInfo p = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        return p != null && p.PropertyType == valueType && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 ? p : null;
    }

    public static float Read(GameObject go)
    {
        foreach (Component c in go.GetComponentsInChildren<Component>(true))
        {
            PropertyInfo p = Holder(c.GetType());
            if (p != null) return p.PropertyType == typeof(Color) ? ((Color)p.GetValue(c)).a : (float)p.GetValue(c);
            if (c is Renderer r) return r.material.color.a;
        }
        return 1f;
    }

    public static void Write(GameObject go, float alpha)
    {
        foreach (Component c in go.GetComponentsInChildren<Component>(true))
        {
            PropertyInfo p = Holder(c.GetType());
            if (p != null && p.PropertyType == typeof(Color))
            {
                Color color = (Color)p.GetValue(c);
                color.a = alpha;
                p.SetValue(c, color);
            }
            else if (p != null) p.SetValue(c, alpha);
            else if (c is Renderer r)
            {
                Color color = r.material.color;
                color.a = alpha;
                r.material.color = color;
            }
        }
    }
}
