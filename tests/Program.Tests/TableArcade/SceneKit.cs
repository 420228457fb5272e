using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Program.Tests.TableArcade
{
    // Builds the objects a scene would hold: an inactive root, children under it, and the
    // [SerializeField] fields set by reflection as the scene's data.
    class SceneKit
    {
        public readonly GameObject root;

        public SceneKit(string name)
        {
            root = new GameObject(name);
            // The root is inactive from the start, so no script added under it wakes until Start.
            root.SetActive(false);
        }

        public GameObject Child(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            // With no parent, the object goes under the root.
            go.transform.SetParent((parent ?? root).transform);
            return go;
        }

        public T Add<T>(string name, GameObject parent = null) where T : Component => Child(name, parent).AddComponent<T>();

        public TextMeshProUGUI Text(string name, GameObject parent = null) => Add<TextMeshProUGUI>(name, parent);

        public void Start() => root.SetActive(true);

        /// <summary>A scene's UI object as the scripts look it up: a text, an image, a button, an animator and a canvas group.</summary>
        public GameObject Thing(string name, GameObject parent = null)
        {
            GameObject go = Child(name, parent);
            // Each kind a script might look for is present, so a GetComponent of any of these on a
            // looked-up object finds one.
            go.AddComponent<Text>(); go.AddComponent<Image>(); go.AddComponent<Button>(); go.AddComponent<Animator>(); go.AddComponent<CanvasGroup>();
            return go;
        }

        /// <summary>What a scene holds in a script's serialized fields left empty: a UI object (Thing) for each object, an engine
        /// component on an object of its own, blank art (sprites, clips), arrays of `count`, empty lists, serializable classes
        /// filled in turn. The project's own components are left for the scene to set.</summary>
        public void Fill(object target, GameObject owner, int count = 12)
        {
            // This walks up through the project's base classes and stops at the first engine type.
            // DeclaredOnly lists each level's fields once.
            for (Type t = target.GetType(); t != null && t.Assembly == Project; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && f.GetValue(target) == null)
                        f.SetValue(target, Make(f.FieldType, f.Name, owner, count));
        }

        static readonly Assembly Project = typeof(DrataVik.StarterPack.IGame).Assembly;

        object Make(Type type, string name, GameObject owner, int count)
        {
            // The object is named after the field and placed under the owner.
            if (type == typeof(GameObject)) return Thing(name, owner);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            // 4410 samples at 44100 Hz, mono, make a tenth of a second.
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 4410, 1, 44100, false);
            if (Held(type))
            {
                GameObject go = Thing(name, owner);
                // Thing already holds Text, Image, Button, Animator and CanvasGroup, so those are
                // reused rather than added twice.
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                // Only element types that Make fills get count entries, named name0 to name11 by
                // default. Any other element type gives an empty array rather than one of nulls.
                var array = Array.CreateInstance(element, Made(element) ? count : 0);
                for (int i = 0; i < array.Length; i++) array.SetValue(Make(element, name + i, owner, count), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type == typeof(string)) return "";
            // Project components, interfaces and other types stay null.
            if (!Serialized(type)) return null;
            object value = Activator.CreateInstance(type);
            // Nested classes are filled with the same owner, so their objects hang under the
            // script's object too.
            Fill(value, owner, count);
            return value;
        }

        static bool Held(Type type) => typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly != Project;
        static bool Serialized(Type type) => type.Assembly == Project && type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null;
        static bool Made(Type type) => type == typeof(GameObject) || type == typeof(Sprite) || type == typeof(AudioClip) || Held(type) || Serialized(type);

        /// <summary>An animator's controller holding blank clips: each clip a name, a length and the events its scripts' handlers are named for.</summary>
        public static RuntimeAnimatorController Clips(params AnimationClip[] clips) => new RuntimeAnimatorController { animationClips = clips };

        public static AnimationClip Clip(string name, float length, params (string function, float time)[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            foreach (var (function, time) in events) clip.AddEvent(new AnimationEvent { functionName = function, time = time });
            return clip;
        }

        /// <summary>The lobby's host after a game login, before the game's scene loads: AdaptiveGameManager (the GameMetadata
        /// object, kept across scenes) holding the lobby session, the game's room and the ticket onto the game; its pop-ups in
        /// Resources, as the shell holds them.</summary>
        public static Integrate.AdaptiveGameManager Host(global::GameServer.GameHost host, string player, string game)
        {
            LobbyNet.HostedGameTests.PutPopupParentInResources();
            var lobby = new GameObject("AdaptiveGameManager").AddComponent<Integrate.AdaptiveGameManager>();
            // The manager is kept across scene loads.
            Object.DontDestroyOnLoad(lobby.gameObject);
            // A room row matches on its fourth entry and gives its first entry as the game id.
            // With no match, the running game data stays unset.
            string[] room = Array.Find(global::GameServer.LobbyService.Games, g => g[3] == game);
            if (room != null) lobby.CurrentRunningGameData = new Integrate.GameData { gameId = room[0] };
            // The session is opened on a fresh login.
            lobby.LobbyServiceToken = host.Accounts.OpenSession(host.Accounts.Login(player));
            lobby.LoginGameToken = host.IssueTicket(player, game);
            return lobby;
        }
    }
}
