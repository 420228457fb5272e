using System;
using System.Reflection;
using TMPro;
using UnityEngine;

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
    }
}
