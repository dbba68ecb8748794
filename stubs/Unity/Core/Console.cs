// Stand-in for touch input and the Unity player's window (Unity engine): the stand-in-only console of Host
// (Find, Tree, Click, Scroll, Type, Settle, Console). Paths name objects from a loaded scene root down by name, taking the
// first active match at each level that has the rest of the path below it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Commands reach their target by name path, not by screen position, so no raycast is made:
        /// a click lands even where other UI covers the object, as long as it is active and no
        /// CanvasGroup blocks raycasts.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in Engine.LiveRoots())
            {
                if (root.name != parts[0] || !root.activeInHierarchy) continue;
                Transform t = Walk(root.transform, parts, 1);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // The first active match of parts[i..] below t; where an earlier match has no such path below it, a later
        // one of the same name is tried. "name#k" takes only the k-th active object of that name (k from 1).
        static Transform Walk(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            string name = parts[i];
            int k = 0, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
            var seen = new int[1];
            return Walk(t, parts, i, name, k, seen);
        }

        static Transform Walk(Transform t, string[] parts, int i, string name, int k, int[] seen)
        {
            foreach (Transform c in t.m_Children.ToArray())
            {
                if (c.gameObject.m_Destroyed || !c.gameObject.activeSelf) continue;
                Transform found = null;
                if (c.gameObject.m_Holder) found = Walk(c, parts, i, name, k, seen);
                else if (c.gameObject.name == name && (k == 0 || ++seen[0] == k)) found = Walk(c, parts, i + 1);
                if (found != null || (k > 0 && seen[0] >= k)) return found;
            }
            return null;
        }

        public static string Tree(string path = null)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(path))
            {
                GameObject go = Find(path);
                if (go == null) return "not found: " + path;
                Write(sb, go.transform, 0);
            }
            else
            {
                foreach (GameObject root in Engine.LiveRoots())
                    if (root.activeSelf) Write(sb, root.transform, 0);
            }
            return sb.ToString().TrimEnd('\n');
        }

        static string Quote(string s) { return "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\""; }

        static void Write(StringBuilder sb, Transform t, int depth)
        {
            GameObject go = t.gameObject;
            if (!go.activeSelf || go.m_Destroyed) return;
            if (go.m_Holder)
            {
                foreach (Transform c in t.m_Children.ToArray()) Write(sb, c, depth);
                return;
            }
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                if (c.m_Destroyed || (c is Behaviour b && !b.enabled)) continue;
                switch (c)
                {
                    case Text text: sb.Append(' ').Append(Quote(text.text)); break;
                    case Button button: sb.Append(button.IsInteractable() ? " [button]" : " [button] (disabled)"); break;
                    case Toggle toggle: sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]"); break;
                    case InputField input: sb.Append(" [input ").Append(Quote(input.text)).Append(']'); break;
                    case Dropdown drop: sb.Append(" [dropdown ").Append(Quote(drop.options.Count > drop.value ? drop.options[drop.value].text : "")).Append(']'); break;
                    case Image image: if (image.sprite != null) sb.Append(" [image ").Append(image.sprite.name).Append(']'); break;
                }
            }
            sb.Append('\n');
            foreach (Transform c in t.m_Children.ToArray()) Write(sb, c, depth + 1);
        }

        public static void Click(GameObject go)
        {
            if (go == null) return;
            if (!go.activeInHierarchy)
            {
                Debug.LogWarning("Click: '" + go.name + "' is not active");
                return;
            }
            if (!CanvasGroup.Allows(go, g => g.blocksRaycasts))
            {
                Debug.LogWarning("Click: '" + go.name + "' does not receive pointer events (a CanvasGroup blocks raycasts)");
                return;
            }
            // Pointer down, up and click go through ExecuteHierarchy in one call, without the
            // enter, exit and drag-setup events that Unity's input module sends around a real
            // touch.
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
        }

        // A finger's drag on a scroll view: its ScrollRect moves to position (0 the top or left end, 1 the bottom or
        // right end; the ScrollRect reports the move at its LateUpdate) and the drag ends.
        public static void Scroll(GameObject go, float position)
        {
            ScrollRect rect = null;
            if (go != null) foreach (Component c in go.m_Components) if (c is ScrollRect r && !r.m_Destroyed) rect = r;
            if (rect == null || !rect.isActiveAndEnabled)
            {
                Debug.LogWarning("Scroll: '" + (go == null ? "" : go.name) + "' has no active ScrollRect");
                return;
            }
            // The position is set directly and only end-drag is sent, with no begin-drag or drag
            // events; Unity's verticalNormalizedPosition is 1 at the top, so position 0 becomes 1
            // and 0.25 becomes 0.75.
            if (rect.vertical) rect.verticalNormalizedPosition = 1f - position;
            else rect.horizontalNormalizedPosition = position;
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }, ExecuteEvents.endDragHandler);
        }

        public static void Type(GameObject go, string text)
        {
            if (go == null) return;
            foreach (Component c in go.m_Components)
            {
                // On a dropdown, the option of that text is chosen.
                if (c is Dropdown drop && !drop.m_Destroyed)
                {
                    int i = drop.options.FindIndex(o => o.text == text);
                    if (i < 0) Debug.LogWarning("Type: '" + go.name + "' has no option " + Quote(text));
                    else drop.value = i;
                    return;
                }
            }
            InputField field = null;
            foreach (Component c in go.m_Components) if (c is InputField f && !f.m_Destroyed) field = f;
            if (field == null) field = go.GetComponentInChildren<InputField>();
            if (field == null)
            {
                Debug.LogWarning("Type: '" + go.name + "' has no InputField");
                return;
            }
            if (!field.IsActive() || !field.IsInteractable() || field.readOnly)
            {
                Debug.LogWarning("Type: the InputField on '" + go.name + "' is not interactable");
                return;
            }
            field.TypeText(text ?? "");
        }

        public static void Settle()
        {
            float quiet = 0f, elapsed = 0f;
            while (elapsed < 60f && quiet < 1f - 1E-04f)
            {
                Step();
                elapsed += FrameTime;
                if (PendingRequests == 0) quiet += FrameTime;
                else quiet = 0f;
            }
        }

        public static void Console(TextReader input = null, TextWriter output = null)
        {
            input = input ?? System.Console.In;
            output = output ?? System.Console.Out;
            Settle();
            while (!QuitRequested)
            {
                output.Write("> ");
                output.Flush();
                string line = input.ReadLine();
                if (line == null) break;
                line = line.Trim();
                if (line.Length == 0) continue;
                int sp = line.IndexOf(' ');
                string cmd = sp < 0 ? line : line.Substring(0, sp);
                string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                try
                {
                    if (!RunCommand(cmd, rest, output)) break;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                output.Flush();
                Settle();
            }
        }

        // False when the console should end.
        static bool RunCommand(string cmd, string rest, TextWriter output)
        {
            switch (cmd)
            {
                case "tree":
                    output.WriteLine(Tree(rest.Length == 0 ? null : Unquote(rest)));
                    return true;
                case "click":
                {
                    string path = Unquote(rest);
                    GameObject go = Find(path);
                    if (go == null) output.WriteLine("not found: " + path);
                    else Click(go);
                    return true;
                }
                case "type":
                {
                    string path = NextToken(ref rest);
                    GameObject go = Find(path);
                    if (go == null) output.WriteLine("not found: " + path);
                    else Type(go, Unquote(rest));
                    return true;
                }
                case "scroll":
                {
                    string path = NextToken(ref rest);
                    GameObject go = Find(path);
                    if (go == null) output.WriteLine("not found: " + path);
                    else if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float p)) Scroll(go, p);
                    else output.WriteLine("scroll <path> <position>");
                    return true;
                }
                case "wait":
                    if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s)) RunFor(s);
                    else output.WriteLine("wait <seconds>");
                    return true;
                case "quit":
                    Quit();
                    return false;
            }
            if (Commands.TryGetValue(cmd, out Action<string> handler))
            {
                handler(rest);
                return true;
            }
            var names = new List<string>(Commands.Keys);
            output.WriteLine("commands: tree [path] | click <path> | type <path> <text> | scroll <path> <position> | wait <seconds> | quit" + (names.Count > 0 ? " | " + string.Join(" | ", names) : ""));
            return true;
        }

        static string Unquote(string s)
        {
            s = s.Trim();
            return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;
        }

        static string NextToken(ref string rest)
        {
            rest = rest.TrimStart();
            string token;
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                if (end < 0) end = rest.Length;
                token = rest.Substring(1, Math.Max(0, end - 1));
                rest = end + 1 < rest.Length ? rest.Substring(end + 1) : "";
            }
            else
            {
                int sp = rest.IndexOf(' ');
                token = sp < 0 ? rest : rest.Substring(0, sp);
                rest = sp < 0 ? "" : rest.Substring(sp + 1);
            }
            rest = rest.Trim();
            return token;
        }
    }
}
