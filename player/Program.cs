// The start: does the host's part, as the first scene would. It creates the boot object with
// GameClient, runs frames about 30 a second, and runs the commands read from standard input
// between frames: show, send, set, wait, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // The i + 1 bound leaves a flag given last unread, and other arguments are skipped. The
        // platform name ignores case, as in "--platform windowseditor", and a name RuntimePlatform
        // lacks makes Enum.Parse throw.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--platform")
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[++i], true);
            else if (args[i] == "--data")
                Application.persistentDataPath = args[++i];
        }

        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Console.ReadLine blocks, so input is queued from its own thread; CompleteAdding at end
        // of input lets the loop tell a finished queue from an empty one.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                commands.Add(line);
            commands.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        new GameObject("GameClient").AddComponent<GameClient>();
        // No command is taken before this real time; zero lets the first command run after the
        // first frame.
        float waitUntil = 0f;
        while (!Application.isQuitting)
        {
            FrameLoop.Frame();
            // At most one command runs per frame and none during a wait, so each command sees the
            // frames before it.
            if (Time.realtimeSinceStartup >= waitUntil && commands.TryTake(out string command))
            {
                // Only the command word is split off: "send Login/OK OnClick" gives "send" and
                // "Login/OK OnClick"; a blank line becomes "" and does nothing.
                string[] words = command.Trim().Split(' ', 2);
                string rest = words.Length > 1 ? words[1] : string.Empty;
                switch (words[0])
                {
                    case "":
                        break;
                    case "quit":
                        return 0;
                    case "wait":
                        // Bare "wait" is one second and "wait 2.5" is two and a half, while frames
                        // keep running; the invariant culture reads a dot as the decimal point
                        // whatever the system locale.
                        waitUntil = Time.realtimeSinceStartup + (rest.Length > 0 ? float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) : 1f);
                        break;
                    case "show":
                        Show();
                        break;
                    case "send":
                        Send(rest);
                        break;
                    case "set":
                        Set(rest);
                        break;
                    default:
                        Console.WriteLine("unknown command: " + words[0]);
                        break;
                }
            }
            else if (commands.IsCompleted && Time.realtimeSinceStartup >= waitUntil)
            {
                return 0;
            }
            Thread.Sleep(33);
        }
        return 0;
    }

    /// <summary>
    /// Prints the active UI tree, then the layer names in list order joined by " &gt; ", with a
    /// mark while the UI system is loading.
    /// </summary>
    private static void Show()
    {
        StringBuilder sb = new StringBuilder();
        Print(UISystem.Instance.uiRoot.transform, 0, sb);
        List<string> layers = UISystem.Instance.Layers.ConvertAll(l => l.name);
        sb.Append("layers: ").Append(string.Join(" > ", layers));
        if (UISystem.Instance.IsLoading)
            sb.Append(" (loading)");
        Console.WriteLine(sb.ToString());
    }

    private static void Print(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object is left out together with its whole subtree.
        if (!t.gameObject.activeSelf)
            return;
        sb.Append(' ', depth * 2).Append(t.name);
        foreach (UILabel label in t.GetComponents<UILabel>())
            if (!string.IsNullOrEmpty(label.text))
                sb.Append(" label=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
        foreach (UIInput input in t.GetComponents<UIInput>())
            sb.Append(" input=\"").Append(input.text).Append('"');
        foreach (UISprite sprite in t.GetComponents<UISprite>())
            if (!string.IsNullOrEmpty(sprite.spriteName))
                sb.Append(" sprite=").Append(sprite.spriteName);
        sb.Append('\n');
        foreach (Transform child in t)
            Print(child, depth + 1, sb);
    }

    /// The active object at a path of names joined by '/'; the first segment is looked for in the
    /// UI layers from the top down, then everywhere.
    private static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        List<Transform> order = new List<Transform>();
        List<GameObject> layers = UISystem.Instance.Layers;
        for (int i = layers.Count - 1; i >= 0; i--)
            Collect(layers[i].transform, order);
        foreach (GameObject root in FrameLoop.Roots())
            Collect(root.transform, order);
        // The first candidate named like the first segment whose remaining names resolve, child by
        // child, to an active object wins; a failed resolve moves on to the next candidate of that
        // name.
        foreach (Transform start in order)
        {
            if (start.name != names[0])
                continue;
            Transform t = start;
            for (int i = 1; i < names.Length && t != null; i++)
                t = t.Find(names[i]);
            if (t != null && t.gameObject.activeInHierarchy)
                return t.gameObject;
        }
        return null;
    }

    private static void Collect(Transform t, List<Transform> order)
    {
        // A transform already collected through a layer keeps its earlier place and is not added
        // twice.
        if (!t.gameObject.activeInHierarchy || order.Contains(t))
            return;
        order.Add(t);
        foreach (Transform child in t)
            Collect(child, order);
    }

    private static void Send(string rest)
    {
        // At most three parts, so the argument keeps its spaces: "send Shop/Buy OnSelect 3 items"
        // passes "3 items"; without a method name it reports no object.
        string[] words = rest.Split(' ', 3);
        GameObject go = words.Length >= 2 ? Find(words[0]) : null;
        if (go == null)
        {
            Console.WriteLine("send: no active object " + (words.Length > 0 ? words[0] : string.Empty));
            return;
        }
        if (words.Length > 2)
            go.SendMessage(words[1], words[2]);
        else
            go.SendMessage(words[1]);
    }

    private static void Set(string rest)
    {
        string[] words = rest.Split(' ', 2);
        GameObject go = Find(words[0]);
        string text = words.Length > 1 ? words[1] : string.Empty;
        UIInput input = go != null ? First(go.GetComponents<UIInput>()) : null;
        UILabel label = go != null ? First(go.GetComponents<UILabel>()) : null;
        UIPopupList popup = go != null ? First(go.GetComponents<UIPopupList>()) : null;
        // An input takes the text first; else a popup, only if the text is one of its items; else
        // a label. Missing text sets an empty string.
        if (input != null)
            input.text = text;
        else if (popup != null && popup.items.Contains(text))
            popup.selection = text;
        else if (label != null)
            label.text = text;
        else
            Console.WriteLine("set: no input, label or popup item at " + words[0]);
    }

    private static T First<T>(T[] items) where T : class
    {
        // Null for an empty array, so one null check finds a missing component.
        return items.Length > 0 ? items[0] : null;
    }
}
