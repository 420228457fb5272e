using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PlayBar;

namespace Program.Tests.SlotUI
{
    /// <summary>
    /// Stands for the slot scene's data: a SlotMachineController on its GameObject with the handlers that its Awake
    /// needs, the serialized fields filled as Unity fills them on load (serializable classes created, arrays empty),
    /// then set where the scene sets them. Logged exceptions are collected.
    /// </summary>
    internal sealed class SlotMachineScene
    {
        public readonly List<string> Exceptions = new List<string>();
        public AdaptiveGameManager GameManager;
        public GameObject Root;
        public SlotMachineController Controller;

        public SlotMachineScene(bool withController = true)
        {
            EngineLoop.Reset();
            Application.logMessageReceived += (text, trace, type) =>
            {
                if (type == LogType.Exception) Exceptions.Add(text);
            };
            GameManager = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            Root = new GameObject("SlotMachine");
            Root.SetActive(false);
            if (!withController) return;
            Controller = Root.AddComponent<SlotMachineController>();
            Fill(Controller, Root.transform, true);
            BuildLayout();
        }

        /// <summary>The main layout as the scene's prefabs hold it: the normal play bar with its event executor.</summary>
        void BuildLayout()
        {
            var layout = Get<SlotMachineController.MainLayoutHandler>(Controller, "mainLayoutHandler");
            var normal = new GameObject("NormalPlayBar");
            normal.transform.SetParent(Root.transform);
            var bar = normal.AddComponent<NormalPlayBarInterface>();
            Fill(bar, normal.transform, true);
            var events = normal.AddComponent<NormalPlayBarEventExecutor>();
            Fill(events, normal.transform, true);
            Set(layout, "layoutPropertieses", new[]
            {
                new SlotMachineController.MainLayoutHandler.LayoutProperties { layout = SlotMachineController.MainLayoutHandler.Layout.Normal, playBarInterface = bar, eventExecutor = events, objectsToEnable = new GameObject[0] }
            });
        }

        public void Start()
        {
            Root.SetActive(true);
            EngineLoop.Run(1);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Field(target.GetType(), field).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        private static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Creates what Unity's serializer creates for a loaded object: serializable class fields and empty arrays and lists.</summary>
        public static void Fill(object target, Transform holder, bool createComponents = false, int depth = 0)
        {
            if (depth > 6) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.GetValue(target) != null) { if (!f.FieldType.IsValueType && f.FieldType.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(f.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) Fill(f.GetValue(target), holder, createComponents, depth + 1); continue; }
                    Type ft = f.FieldType == typeof(UnityEngine.UI.Graphic) ? typeof(UnityEngine.UI.Image) : f.FieldType;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (createComponents && typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Transform) && ft != typeof(RectTransform) && ft != typeof(Camera))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(holder);
                        Component component = child.AddComponent(ft);
                        f.SetValue(target, component);
                        Fill(component, child.transform, createComponents, depth + 1);
                    }
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        Fill(value, holder, createComponents, depth + 1);
                    }
                }
            }
        }
    }
}
