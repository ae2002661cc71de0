// Stand-in for the Unity player itself (no Unity here): the driver that the host and tests call to load the scene, run frames and feed input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStub
{
    public static class Player
    {
        // Exceptions and errors logged by the engine (messages, coroutines, clicks), as Unity's console would show them.
        public static IReadOnlyList<string> Errors => Engine.errors;

        // Set by Application.Quit (or Quit below): the host should stop.
        public static bool QuitRequested => Application.quitRequested;

        // Loads Assets/Resources/<viewPath>.prefab as the scene: every root goes live and is woken.
        public static void LoadScene(string viewPath)
        {
            string file = Path.Combine(Application.dataPath, "Resources", viewPath + ".prefab");
            if (!File.Exists(file)) throw new FileNotFoundException("no view file " + file, file);
            ViewLoader.LoadScene(file);
            UnityEngine.SceneManagement.SceneManager.StartSceneLoaded(Path.GetFileNameWithoutExtension(viewPath), viewPath);
        }

        // One frame: clocks, pending Start, Update, Invoke, coroutines, end-of-frame destruction, input reset.
        public static void Step(float deltaSeconds) => Engine.Frame(deltaSeconds);

        // The scene object at PATH (first segment: a root's name), or null. A segment NAME#N is the N-th child
        // (from 1) of that name, for list rows that share one name.
        public static GameObject Find(string path)
        {
            if (path.IndexOf('#') < 0) return Engine.FindPath(path)?.go;
            string[] parts = path.Split('/');
            Transform t = Engine.FindPath(parts[0]);
            for (int i = 1; i < parts.Length && t is not null; i++) t = Child(t, parts[i]);
            return t?.go;
        }

        static Transform Child(Transform t, string part)
        {
            int hash = part.IndexOf('#');
            string name = hash < 0 ? part : part.Substring(0, hash);
            int n = hash < 0 ? 1 : int.TryParse(part.Substring(hash + 1), out int k) ? k : 0;
            foreach (Transform c in t.go.rectTransform.children)
                if (c.go.name == name && --n == 0) return c;
            return null;
        }

        // Clicks the Button at PATH. Null when onClick ran, else why not.
        public static string Click(string path)
        {
            GameObject go = Find(path);
            if (go is null) return "not found: " + path;
            if (!go.activeInHierarchy) return "inactive: " + path;
            var button = go.GetComponent<UnityEngine.UI.Button>();
            if (button is null) return "no Button at " + path;
            if (!button.enabled || !button.interactable) return "not interactable: " + path;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Engine.Report(e, "click " + path);
                return "exception: " + (e.InnerException ?? e).Message;
            }
            return null;
        }

        // A tap on the object at PATH, at its screen centre: pointer down, up and click to the handlers, as the
        // EventSystem sends them; mouse button 0 and a touch are down in the next frame. Null when a handler ran.
        public static string Tap(string path)
        {
            GameObject go = Find(path);
            if (go is null) return "not found: " + path;
            if (!go.activeInHierarchy) return "inactive: " + path;
            Vector2 position = ScreenCentre((RectTransform)go.transform);
            Input.Press(position);
            var data = new PointerEventData { position = position, pointerId = 0 };
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            GameObject clickHandler = Handler<IPointerClickHandler>(go);
            data.pointerPress = pressed ?? clickHandler;
            if (data.pointerPress is null) return "no pointer handler at " + path;
            Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
            if (ReferenceEquals(data.pointerPress, clickHandler)) Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            return null;
        }

        // The key is down (and up) during the next frame.
        public static void Key(KeyCode key) => Input.PressKey(key);

        // The tree below PATH (all roots when empty): one object a line, "(inactive)" when activeSelf is false, and the Text.
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (GameObject root in Engine.roots) Show(root, 0, sb);
            }
            else
            {
                GameObject go = Find(path);
                if (go is null) return "not found: " + path + "\n";
                Show(go, 0, sb);
            }
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name);
            if (!go.activeSelf) sb.Append(" (inactive)");
            var text = go.GetComponent<UnityEngine.UI.Text>();
            if (text is not null) sb.Append(" \"").Append((text.text ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"")).Append('"');
            sb.Append('\n');
            foreach (Transform child in go.rectTransform.children) Show(child.go, depth + 1, sb);
        }

        // OnApplicationQuit to every script, once; QuitRequested turns true.
        public static void Quit()
        {
            if (Application.quitRequested) return;
            Application.quitRequested = true;
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (mb.awoken && !mb.destroyed) Engine.Call(mb, "OnApplicationQuit");
        }

        // For tests: drops the scene without messages and resets the clocks, input, caches and the quit flag.
        public static void Reset()
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.Clear();
            Application.quitRequested = false;
        }

        static Vector2 ScreenCentre(RectTransform rt)
        {
            Rect r = rt.rect;
            Vector3 world = rt.TransformPoint(new Vector3(r.x + r.width / 2f, r.y + r.height / 2f, 0f));
            var root = (RectTransform)rt.go.Root.transform;
            Vector3 local = root.InverseTransformPoint(world);
            Rect rr = root.rect;
            float k = rr.width > 0f ? Screen.width / rr.width : 1f;
            return new Vector2(
                Screen.width / 2f + (local.x - (rr.x + rr.width / 2f)) * k,
                Screen.height / 2f + (local.y - (rr.y + rr.height / 2f)) * k);
        }

        static bool Receives(Component c) => c is not Behaviour b || b.isActiveAndEnabled;

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go.rectTransform; t is not null; t = t.parentTransform)
                foreach (Component c in t.go.components)
                    if (c is T && Receives(c)) return t.go;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call)
        {
            GameObject target = Handler<T>(go);
            if (target is not null) Execute(target, call);
            return target;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is not T handler || !Receives(c)) continue;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Engine.Report(e, typeof(T).Name + " on '" + go.name + "'");
                }
            }
        }
    }
}
