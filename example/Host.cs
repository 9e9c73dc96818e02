// The example: starts the game's scene, then reads one command a line from standard input, runs
// it and prints a status line. End of input quits the game, so its OnDestroy saves run.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameScene.Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            Console.WriteLine(Status());
        }
        Engine.Quit();
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                Engine.Tap();
                Engine.Step(Engine.FrameTime);
                break;
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(words[1]));
                Engine.Step(Engine.FrameTime);
                break;
            case "click":
                Click(words[1], words.Skip(2).ToArray());
                break;
            case "collide":
                Collide(Find(words[1]), Find(words[2]), float.Parse(words[3]), float.Parse(words[4]));
                break;
            case "trigger":
                Trigger(Find(words[1]), Find(words[2]));
                break;
            case "wait":
                Engine.Step(float.Parse(words[1]));
                break;
            case "screen":
                Engine.SetScreen(int.Parse(words[1]), int.Parse(words[2]));
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    public static string Status() => string.Format(CultureInfo.InvariantCulture,
        "t={0:F2} score={1} top={2} coins={3} window={4} dead={5} player=({6:F2},{7:F2})",
        Time.time, GameController.Instance.CurrentScore, GameController.Instance.TopScore, GameController.Instance.CurrentCoins,
        UIController.Instance.OpenedWindow, Player.Instance.IsDead, Player.Instance.transform.position.x, Player.Instance.transform.position.y);

    private static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>A button press: the public method on the active object of that type, or a static one.</summary>
    public static object Click(string typeAndMethod, params string[] args)
    {
        int dot = typeAndMethod.LastIndexOf('.');
        var type = typeof(GameController).Assembly.GetType(typeAndMethod.Substring(0, dot), true);
        var method = type.GetMethods().First(m => m.Name == typeAndMethod.Substring(dot + 1)
            && args.Length <= m.GetParameters().Length && args.Length >= m.GetParameters().Count(p => !p.HasDefaultValue));
        var target = method.IsStatic ? null : UnityEngine.Object.FindObjectsOfType(type).FirstOrDefault()
            ?? throw new ArgumentException("no active " + type.Name);
        var values = method.GetParameters().Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        return method.Invoke(target, values);
    }

    private static object Parse(string text, Type type)
    {
        if (type == typeof(Vector3))
        {
            var xyz = text.Split(',').Select(float.Parse).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>A contact: the first object gets the normal (nx, ny), the second its opposite.</summary>
    public static void Collide(GameObject first, GameObject second, float nx, float ny)
    {
        first.SendMessage("OnCollisionEnter2D", new Collision2D(second, new Vector2(nx, ny)));
        second.SendMessage("OnCollisionEnter2D", new Collision2D(first, new Vector2(-nx, -ny)));
    }

    public static void Trigger(GameObject first, GameObject second)
    {
        first.SendMessage("OnTriggerEnter2D", second.GetComponentInChildren<Collider2D>());
        second.SendMessage("OnTriggerEnter2D", first.GetComponentInChildren<Collider2D>());
    }
}
