using System;
using System.Reflection;
using TMPro;
using UnityEngine;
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
            root.SetActive(false);
        }

        public GameObject Child(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent((parent ?? root).transform);
            return go;
        }

        public T Add<T>(string name, GameObject parent = null) where T : Component => Child(name, parent).AddComponent<T>();

        public TextMeshProUGUI Text(string name, GameObject parent = null) => Add<TextMeshProUGUI>(name, parent);

        public void Start() => root.SetActive(true);

        /// <summary>The lobby's host after a game login, before the game's scene loads: AdaptiveGameManager (the GameMetadata
        /// object, kept across scenes) holding the ticket onto the game; its pop-ups in Resources, as the shell holds them.</summary>
        public static Integrate.AdaptiveGameManager Host(global::GameServer.GameHost host, string player, string game)
        {
            LobbyNet.HostedGameTests.PutPopupParentInResources();
            var lobby = new GameObject("AdaptiveGameManager").AddComponent<Integrate.AdaptiveGameManager>();
            Object.DontDestroyOnLoad(lobby.gameObject);
            lobby.LoginGameToken = host.IssueTicket(player, game);
            return lobby;
        }
    }
}
