// Part of the Unity engine stand-in: Instantiate's clone of an object with its children and components;
// references that point into the original hierarchy point into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneGameObject(go, parent, worldSpace, position, rotation);
            if (original is Component c)
            {
                GameObject copy = CloneGameObject(c.gameObject, parent, worldSpace, position, rotation);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = clone };
            CopyFields(original, clone, map);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Shell(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform t)
                {
                    var ct = (Transform)pair.Value;
                    ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
                    if (t is RectTransform rt && ct is RectTransform crt)
                    { crt.anchorMin = rt.anchorMin; crt.anchorMax = rt.anchorMax; crt.pivot = rt.pivot; crt.sizeDelta = rt.sizeDelta; }
                }
            Transform rootT = root.transform;
            if (parent != null)
            {
                if (worldSpace && !position.HasValue)
                {
                    Vector3 wp = original.transform.position; Quaternion wr = original.transform.rotation;
                    rootT.SetParent(parent, false); rootT.position = wp; rootT.rotation = wr;
                }
                else rootT.SetParent(parent, false);
            }
            if (position.HasValue) rootT.position = position.Value;
            if (rotation.HasValue) rootT.rotation = rotation.Value;
            foreach (GameObject g in root.SelfAndDescendants(true).ToList()) EngineLoop.Register(g);
            if (root.activeInHierarchy)
                foreach (GameObject g in root.SelfAndDescendants(false).ToList())
                    foreach (Component c in g.components.ToList()) EngineLoop.ComponentAdded(c);
            return root;
        }

        static GameObject Shell(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, false) { tag = original.tag, layer = original.layer };
            copy.activeSelfValue = original.activeSelf;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)GameObject.CreateComponent(c.GetType());
                cc.gameObjectValue = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject cg = Shell(child.gameObject, map);
                cg.transform.parentValue = copy.transform;
                copy.transform.children.Add(cg.transform);
            }
            return copy;
        }

        static readonly HashSet<string> skipped = new HashSet<string> { "gameObjectValue", "awoken", "started", "enableCalled", "destroyed", "instanceId" };

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (skipped.Contains(f.Name) || f.IsNotSerialized) continue;
                    bool native = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
                    if (native ? f.IsInitOnly : f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            Type type = value.GetType();
            // Delegates are copied as the same reference here, so the clone shares the original's
            // callbacks; Unity does not serialize delegates, so its clone keeps the value its own
            // field initializer gave.
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object) return value;
            // Any struct is copied whole here, serializable or not; Unity copies only structs it
            // can serialize and leaves the others at their default.
            if (type.IsValueType) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && !(value is IEnumerable) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            // Other reference values, such as a Dictionary or a HashSet, end up shared between
            // original and clone here; Unity does not serialize those types, so its clone keeps a
            // separate instance from its own initializer.
            return value;
        }
    }
}
