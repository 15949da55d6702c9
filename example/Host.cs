// The host's part: starts the game server stand-in, loads the scene, plays the Android shell's
// onCreate and takes a person's typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GameServer;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// The server this launch uses; passing it to a new Host keeps its accounts, and Program stops
    /// it once the command loop ends.
    /// </summary>
    public readonly Server server;

    /// <summary>A launch of the game; pass the server of an earlier launch to keep its accounts.</summary>
    public Host(int loginType = 1, Server server = null)
    {
        this.server = server ?? new Server();
        // Start runs only when the server has no BaseUrl yet, so a server passed in from an
        // earlier launch that has one is reused as it is. The URL has to exist before Scene.Build,
        // which writes it into HttpManager and ADHTTP.
        string url = this.server.BaseUrl ?? this.server.Start();
        // The scene is built between Player.Reset and Player.Load, and one frame runs before the
        // two login messages below are sent.
        Player.Reset();
        Player.step = 0.02f;
        Scene.Build(url);
        Player.Load();
        Player.Frame();
        // With the default loginType of 1, this sends the argument "1," to
        // GameManager.CallBackModifyLoginType, trailing comma included.
        Do("send GameManager CallBackModifyLoginType " + loginType + ",");
        Do("send GameManager IsFirst");
    }

    /// <summary>Runs one typed command; false once the game has quit.</summary>
    public bool Do(string line)
    {
        // Only the command word is split off: "type account_login my name" gives "type" and
        // "account_login my name". The type case splits that once more, so the typed text keeps
        // its spaces.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "":
                return true;
            case "click":
                // Reflection checks that ButtonManager has a public method of that name before
                // SendMessage, so a mistyped button is reported instead of being sent.
                if (typeof(ButtonManager).GetMethod(rest) == null)
                {
                    return Say("no button " + rest);
                }
                Find("ButtonManager").SendMessage(rest);
                return Frame();
            case "send":
                // At most three parts: the object name, the method name, and everything after them
                // as one argument string, or null when there is none.
                string[] send = rest.Split(' ', 3);
                if (Find(send[0]) == null || send.Length < 2)
                {
                    return Say("no object " + send[0]);
                }
                // 像场景里的绑定一样，只调用第一个有这个方法的组件
                if (!Find(send[0]).GetComponents<MonoBehaviour>().Any(c => Player.Call(c, send[1], send.Length > 2 ? send[2] : null)))
                {
                    return Say(send[0] + " has no " + send[1]);
                }
                return Frame();
            case "type":
                string[] type = rest.Split(' ', 2);
                InputField field = Find(type[0])?.GetComponent<InputField>();
                if (field == null)
                {
                    return Say("no input field " + type[0]);
                }
                field.text = type.Length > 1 ? type[1] : "";
                return Frame();
            case "level":
                // Level buttons are matched by the text of child 6, the "lv" label that
                // Scene.Build gives each button, and only among objects active in the hierarchy;
                // "level 3" clicks the first shown button labelled "3".
                return Click(Active<Buton_LevelEvent>().FirstOrDefault(b => b.transform.GetChild(6).GetComponent<Text>().text == rest), "level " + rest);
            case "tap":
                // Grid cells are matched by child 0, the "nub" label of the cell prefab.
                return Click(Active<ButtonEvent>().FirstOrDefault(b => b.transform.GetChild(0).GetComponent<Text>().text == rest), "cell " + rest);
            case "mark":
                // Markers are picked by position among shown ButtonDifferent components in scene
                // order. Text that is not a number becomes -1, for which ElementAtOrDefault gives
                // null, so the command reports that there is no marker.
                return Click(Active<ButtonDifferent>().ElementAtOrDefault(int.TryParse(rest, out int i) ? i : -1), "marker " + rest);
            case "miss":
                // Clicks the first shown ButtonOther; Scene.Build puts one on each of the three
                // game pictures.
                return Click(Active<ButtonOther>().FirstOrDefault(), "picture");
            case "wait":
                // Parsed with the invariant culture, so "0.5" means half a second whatever the
                // machine's locale.
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    return Say("wait takes seconds");
                }
                Player.Wait(seconds);
                // Ends the session if the game quit while the time passed.
                return !Player.quit;
            case "show":
                // An empty argument lists all shown roots; a name shows that object's whole
                // subtree, hidden children included.
                GameObject shown = rest == "" ? null : Find(rest);
                return rest != "" && shown == null ? Say("no object " + rest) : Say(Show(shown).TrimEnd());
            case "quit":
                // Returning false ends Program's read loop, which then stops the server.
                return false;
            default:
                return Say("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// Always returns true, so printing a message never ends the session.
    /// </summary>
    static bool Say(string text)
    {
        Console.WriteLine(text);
        return true;
    }

    /// <summary>
    /// Sends OnClick to the target's GameObject and runs a frame; a null target, meaning nothing on
    /// screen matched, only prints a message.
    /// </summary>
    static bool Click(Component target, string what)
    {
        if (target == null)
        {
            return Say("no " + what + " on screen");
        }
        target.SendMessage("OnClick");
        return Frame();
    }

    /// <summary>Runs the frame in which the person's action happens.</summary>
    static bool Frame()
    {
        // Like every command, reports false once Player.quit is set.
        Player.Frame();
        return !Player.quit;
    }

    /// <summary>
    /// Yields the object itself, then each descendant depth first, parent before children, in child
    /// index order.
    /// </summary>
    static IEnumerable<GameObject> All(GameObject go)
    {
        return new[] { go }.Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => All(go.transform.GetChild(i).gameObject)));
    }

    /// <summary>Any object of the scene by name, shown or not.</summary>
    public static GameObject Find(string name)
    {
        // Names repeat in this scene, since many objects are called "title" or "background", so
        // the first match wins: in Player.roots order, then depth first.
        return Player.roots.SelectMany(All).FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// activeInHierarchy leaves out objects whose parent is hidden; objects without a T component
    /// are dropped.
    /// </summary>
    static IEnumerable<T> Active<T>()
    {
        return Player.roots.SelectMany(All).Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null);
    }

    /// <summary>The scene's shown objects, or one object with all its children, as an indented tree.</summary>
    public static string Show(GameObject go = null)
    {
        StringBuilder sb = new StringBuilder();
        // Only a whole-scene listing leaves out inactive objects; a single named object is written
        // with its hidden parts marked.
        foreach (GameObject root in go == null ? Player.roots : new[] { go })
        {
            Write(sb, root, 0, go == null);
        }
        return sb.ToString();
    }

    static void Write(StringBuilder sb, GameObject go, int depth, bool shownOnly)
    {
        // Returning here also skips every child of a hidden object, since the recursion below is
        // never reached.
        if (shownOnly && !go.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (hidden)");
        // Position and scale are printed only when they differ from the defaults of zero and one.
        if (go.transform is RectTransform rect && (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0))
        {
            sb.Append(" at ").Append(rect.anchoredPosition);
        }
        Vector3 scale = go.transform.localScale;
        if (scale.x != 1 || scale.y != 1 || scale.z != 1)
        {
            sb.Append(" scale=").Append(scale);
        }
        if (go.GetComponent<Text>() is Text text)
        {
            sb.Append(" \"").Append(text.text).Append('"');
        }
        if (go.GetComponent<InputField>() is InputField field)
        {
            sb.Append(" [").Append(field.text).Append(']');
        }
        if (go.GetComponent<RawImage>() is RawImage raw)
        {
            sb.Append(" texture=").Append(raw.texture == null ? "none" : raw.texture.name == "" ? "unnamed" : raw.texture.name);
        }
        if (go.GetComponent<Image>() is Image image)
        {
            // The fill is printed with the invariant culture, so it reads 0.5 rather than 0,5 on
            // any machine.
            sb.Append(" colour=").Append(image.color).Append(" fill=").Append(image.fillAmount.ToString(CultureInfo.InvariantCulture)).Append(" sprite=").Append(image.sprite?.name ?? "none");
        }
        // Only a source that is playing is listed, together with its clip.
        if (go.GetComponent<AudioSource>() is AudioSource audio && audio.isPlaying)
        {
            sb.Append(" plays ").Append(audio.clip);
        }
        sb.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Write(sb, go.transform.GetChild(i).gameObject, depth + 1, shownOnly);
        }
    }
}
