// 開始プログラム: Unity の代わりにシーンを組み立て、標準入力のコマンドをプレイヤーの入力としてフレームを進める。
// 使い方は README。コマンドのあと、変わった文字、今のシーン、代役の記録 (音・広告・振動・共有・アドレス) を出す。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// This is the fixed time step given to every Engine.Step call. Wait turns seconds into a count
    /// of these frames.
    /// </summary>
    public const float Frame = 1f / 30f;

    public static int Main(string[] args)
    {
        string scene = Scenes.First;
        // Save files go to a relative "saves" folder unless a later --save argument replaces it.
        Application.persistentDataPath = "saves";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--phone": Application.platform = RuntimePlatform.Android; break;
                // --save and --lang read the next argument through ++i, so the loop does not treat
                // that value as a scene name.
                case "--save": Application.persistentDataPath = args[++i]; break;
                case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i]); break;
                // Any other argument is a scene name, and the last one given wins.
                default: scene = args[i]; break;
            }
        }
        Commands commands = new Commands(scene);
        commands.Report().ForEach(Console.WriteLine);
        string line;
        // The loop ends at end of input or on a line that trims to "quit". That line is not passed
        // to Run.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // When input comes from a file, each command is echoed so the transcript shows it
            // above its output.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            commands.Run(line).ForEach(Console.WriteLine);
        }
        return 0;
    }
}

/// <summary>一行のコマンドをプレイヤーの入力やシーンの呼び出しにする (tests も使う)</summary>
public sealed class Commands
{
    /// <summary>
    /// Holds the last string reported for each Text, so Report prints a Text only when its string
    /// changes.
    /// </summary>
    readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    /// <summary>
    /// Starts empty so the first Report always prints the active scene.
    /// </summary>
    string scene = string.Empty;
    string player = string.Empty;
    /// <summary>
    /// Starts at the centre of the 1080x1920 screen. "tap" without coordinates reuses the last
    /// pointer position.
    /// </summary>
    Vector2 pointer = new Vector2(540, 960);

    public Commands(string firstScene)
    {
        Scenes.Start(firstScene);
        // One frame is stepped so the first scene has run before the first report.
        Step(1);
    }

    public static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(Program.Frame);
        }
    }

    /// <summary>
    /// The 1e-3 keeps float rounding from adding a frame. 1 s gives 30.0 - 0.001, which rounds up
    /// to 30 frames. 0 s gives ceiling(-0.001) = 0, so no frame is stepped.
    /// </summary>
    public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / Program.Frame - 1e-3));

    public List<string> Run(string line)
    {
        // Blank lines and lines starting with # return an empty list without calling Report.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        List<string> output = new List<string>();
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return output;
        }
        try
        {
            switch (w[0])
            {
                case "keydown": Input.PressKey(Key(w[1])); Step(1); break;
                case "keyup": Input.ReleaseKey(Key(w[1])); Step(1); break;
                // The key is held for about the given time. For "key Space 0.5": one frame, then
                // Wait(0.4667) = 14 frames, so 15 frames down = 0.5 s, then release and one more
                // frame. With no time, Wait(0) steps nothing and the key is down for one frame.
                case "key":
                    Input.PressKey(Key(w[1]));
                    Step(1);
                    Wait(w.Length > 2 ? Number(w[2]) - Program.Frame : 0);
                    Input.ReleaseKey(Key(w[1]));
                    Step(1);
                    break;
                case "press": pointer = Point(w, 1); Input.PressPointer(pointer); Step(1); break;
                case "move": pointer = Point(w, 1); Input.MovePointer(pointer); Step(1); break;
                case "release": Input.ReleasePointer(); Step(1); break;
                case "tap":
                    // Coordinates count only when both X and Y are given. "tap X" alone falls back
                    // to the previous pointer.
                    pointer = w.Length > 2 ? Point(w, 1) : pointer;
                    Input.PressPointer(pointer);
                    Step(1);
                    Input.ReleasePointer();
                    Step(1);
                    break;
                case "wait": Wait(Number(w[1])); break;
                // The rest of the line is joined again, so a button text that contains spaces can
                // be matched.
                case "click": Click(string.Join(" ", w.Skip(1))); break;
                case "call":
                    // Extra words become the method's arguments. A void method returns null from
                    // Invoke, so it prints nothing.
                    object result = Call(w[1], w[2], w.Skip(3).ToArray());
                    if (result != null)
                    {
                        output.Add("= " + result);
                    }
                    Step(1);
                    break;
                // The load starts and one frame is stepped. Report prints "[Scene]" once the
                // active scene's name differs.
                case "load": SceneManager.LoadSceneAsync(w[1]); Step(1); break;
                case "show": output.Add(Show(Find(w[1]))); break;
                default: output.Add("? commands: keydown K | keyup K | key K [s] | press X Y | move X Y | release | tap [X Y] | wait S | click NAME | call OBJECT METHOD [ARGS] | load SCENE | show OBJECT | quit"); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException || e is MissingMethodException)
        {
            // Only these exception types become a "? " line. Missing words, bad numbers, unknown
            // key or enum names, and missing objects, buttons or methods land here. Any other
            // exception, such as one wrapped by MethodInfo.Invoke, leaves Run.
            output.Add("? " + e.Message);
        }
        // The report is appended even after an error, so changes made before the failure still
        // show.
        output.AddRange(Report());
        return output;
    }

    /// <summary>
    /// Key names ignore case, so "space" and "Space" give the same KeyCode.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>
    /// Reads w[i] and w[i + 1] as X and Y.
    /// </summary>
    static Vector2 Point(string[] w, int i) => new Vector2(Number(w[i]), Number(w[i + 1]));

    /// <summary>名前の (隠れたものも含む) オブジェクト、有効なものを先に</summary>
    public static GameObject Find(string name) =>
        Engine.Objects.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("no object " + name);

    /// <summary>ボタンをその名前か表示している文字でタップする (ポインタを押して離し、onClick が走る)</summary>
    static void Click(string nameOrText)
    {
        // Only active objects with a Button count. The first one whose own name, or any child
        // Text's string, equals the argument exactly is used.
        Button button = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && (b.name == nameOrText || b.GetComponentsInChildren<Text>().Any(t => t.text == nameOrText)))
            ?? throw new ArgumentException("no button " + nameOrText);
        // The target is set only for the press and release frames and is cleared afterwards.
        EventSystem.current.target = button.gameObject;
        Input.PressPointer(button.transform.position);
        Step(1);
        Input.ReleasePointer();
        Step(1);
        EventSystem.current.target = null;
    }

    /// <summary>名前のオブジェクトの公開メソッドを、引数をその型に直して呼ぶ (ボタンやイベントトリガーと同じ)</summary>
    public static object Call(string objectName, string method, params string[] args)
    {
        GameObject target = Find(objectName);
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            // Only public methods are searched, on each MonoBehaviour in component order. The
            // first method whose name and parameter count match is used, so overloads with the
            // same count are not told apart.
            MethodInfo m = script.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m != null)
            {
                // Each argument string is converted to its parameter's type by Convert, matched by
                // position.
                object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                return m.Invoke(script, values);
            }
        }
        throw new MissingMethodException(objectName + " has no " + method + " with " + args.Length + " arguments");
    }

    static object Convert(string value, Type type)
    {
        // A GameObject argument is looked up by name through Find. A List<string> argument is
        // split on commas, so "a,b" gives ["a", "b"]. Enum names must match case exactly.
        if (type == typeof(GameObject)) return Find(value);
        if (type == typeof(List<string>)) return value.Split(',').ToList();
        if (type.IsEnum) return Enum.Parse(type, value);
        if (type.IsPrimitive || type == typeof(string)) return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        // Any other type gets a new default instance, and the string is ignored.
        return Activator.CreateInstance(type);
    }

    /// <summary>画面に出ないものを見る: 有効か、位置・向き・大きさ、色</summary>
    static string Show(GameObject g)
    {
        Transform t = g.transform;
        string s = g.name + (g.activeInHierarchy ? " active" : " inactive") + " position " + t.localPosition + " angles " + t.localEulerAngles + " scale " + t.localScale;
        // Graphic is tried first, then SpriteRenderer, then the first shared material of a
        // MeshRenderer. White prints as FFFFFFFF.
        Color? color = g.GetComponent<Graphic>()?.color ?? g.GetComponent<SpriteRenderer>()?.color ?? g.GetComponent<MeshRenderer>()?.sharedMaterials[0].color;
        return s + (color == null ? string.Empty : " color " + ColorUtility.ToHtmlStringRGBA(color.Value));
    }

    /// <summary>前の報告から変わったもの: 文字、シーン、代役の記録</summary>
    public List<string> Report()
    {
        List<string> output = new List<string>();
        string active = SceneManager.GetActiveScene().name;
        // The scene line is printed once for each change of the active scene name.
        if (active != scene)
        {
            scene = active;
            output.Add("[Scene] " + scene);
        }
        // Only Texts under active objects are checked. A Text that changes while hidden is
        // reported when it is next active.
        foreach (Text text in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Text>()))
        {
            if (!shown.TryGetValue(text, out string before) || before != text.text)
            {
                shown[text] = text.text;
                // `before` is null for a Text not seen before. A new empty Text is recorded
                // silently, but a known Text that becomes empty is reported.
                if (text.text != string.Empty || before != null)
                {
                    // Newlines become ⏎ so each report entry stays on one line.
                    output.Add("[Text] " + Path(text.transform) + ": " + text.text.Replace("\n", "⏎"));
                }
            }
        }
        // The first controller marked isPlayer is reported as position, direction state and " run"
        // when running.
        MyCharacterController walker = Object.FindObjectsOfType<MyCharacterController>().FirstOrDefault(c => c.isPlayer);
        string now = walker == null ? string.Empty : walker.transform.localPosition + " " + walker.dirState + (walker.isRun ? " run" : string.Empty);
        if (now != player && walker != null)
        {
            output.Add("[Player] " + now);
        }
        // With no player, `now` is stored as empty, so the player's next appearance is reported
        // again.
        player = now;
        // Adds the lines that Debug.Drain returns after the text and player lines.
        output.AddRange(Debug.Drain());
        return output;
    }

    /// <summary>
    /// Builds the hierarchy path from the root down, for example Canvas/EventText/Message.
    /// </summary>
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
