/*
 * Holds the application's GUI panels by name under one root object that survives scene loads.
 * AddGUI loads the panel's prefab through ResourceManager.GetGUI, instantiates it under the root
 * and gives its component of the asked type; a name already held gives the panel already there.
 * A new NGUIChildGUI starts hidden and is initialised by the next Initialize call, once. A right
 * mouse click raises onCloseButtonClick on every visible panel, oldest first, so a state below
 * sees the click while the top state still plays and can leave it to that one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameFramework
{
    public class GUIManager
    {
        private GameObject root;
        private Dictionary<string, Component> guis = new Dictionary<string, Component>();
        private List<string> order = new List<string>();
        private List<NGUIChildGUI> uninitialized = new List<NGUIChildGUI>();

        public GUIManager()
        {
            root = new GameObject("UI Root");
            Object.DontDestroyOnLoad(root);
        }

        /// <summary>
        /// Creates the panel of that name, or gives the one already held under it.
        /// </summary>
        /// <param name="name">Prefab name, also the key of the panel.</param>
        /// <param name="depth">Not used.</param>
        /// <param name="isCache">Passed to ResourceManager.GetGUI: keep the prefab cached.</param>
        public T AddGUI<T>(string name, int depth = 0, bool isCache = false) where T : Component
        {
            Component held;
            if (guis.TryGetValue(name, out held) && held != null)
            {
                return held as T;
            }

            GameObject prefab = ResourceManager.Instance.GetGUI(name, isCache);
            if (prefab == null)
            {
                Debug.LogError("GUIManager: no GUI prefab named " + name);
                return null;
            }

            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.name = name;
            obj.transform.parent = root.transform;

            T gui = obj.GetComponent<T>();
            if (gui == null)
            {
                gui = obj.AddComponent<T>();
            }

            guis[name] = gui;
            order.Remove(name);
            order.Add(name);

            NGUIChildGUI child = gui as NGUIChildGUI;
            if (child != null)
            {
                obj.SetActive(false);
                uninitialized.Add(child);
            }
            return gui;
        }

        /// <summary>
        /// The panel held under that name, or null.
        /// </summary>
        public Component GetGUI(string name)
        {
            Component gui;
            guis.TryGetValue(name, out gui);
            return gui;
        }

        /// <summary>
        /// Destroys the panel of that name and forgets it; an unknown name does nothing.
        /// </summary>
        public void DeleteGUI(string name)
        {
            Component gui;
            if (!guis.TryGetValue(name, out gui))
            {
                return;
            }

            guis.Remove(name);
            order.Remove(name);
            uninitialized.Remove(gui as NGUIChildGUI);
            if (gui != null)
            {
                Object.Destroy(gui.gameObject);
            }
        }

        /// <summary>
        /// Initialises each panel added since the last call.
        /// </summary>
        public void Initialize()
        {
            NGUIChildGUI[] added = uninitialized.ToArray();
            uninitialized.Clear();
            foreach (NGUIChildGUI gui in added)
            {
                if (gui != null)
                {
                    gui.Initialize();
                }
            }
        }

        /// <summary>
        /// Run each frame by the application.
        /// </summary>
        internal void Update()
        {
            if (!Input.GetMouseButtonUp(1))
            {
                return;
            }

            string[] names = order.ToArray();
            foreach (string name in names)
            {
                Component held;
                if (!guis.TryGetValue(name, out held))
                {
                    continue;
                }
                NGUIChildGUI gui = held as NGUIChildGUI;
                if (gui != null && gui.IsVisible())
                {
                    gui.CloseButtonClick();
                }
            }
        }
    }
}
