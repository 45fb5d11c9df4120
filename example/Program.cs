using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

/// <summary>
/// The host: loads the main scene, then runs frames and drives the pads from typed commands.
/// </summary>
public static class Program
{
    public static int Main()
    {
        MainScene.Start();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#")) Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        if (!Engine.HasQuit) Engine.Quit();
        return 0;
    }

    static void Run(string[] words)
    {
        try
        {
            switch (words[0])
            {
                case "wait" when words.Length == 2:
                    Engine.Run(Number(words[1]));
                    return;
                case "down" when words.Length == 3:
                case "up" when words.Length == 3:
                    Control(Gamepad.all[(int)Number(words[1])], words[2]).Set(words[0] == "down");
                    return;
                case "stick" when words.Length == 5 && (words[2] == "left" || words[2] == "right"):
                    var pad = Gamepad.all[(int)Number(words[1])];
                    (words[2] == "left" ? pad.leftStick : pad.rightStick).Set(new Vector2(Number(words[3]), Number(words[4])));
                    return;
                case "show" when words.Length == 1:
                    Show();
                    return;
            }
            Console.WriteLine("unknown command: " + string.Join(" ", words));
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException)
        {
            Console.WriteLine("bad command: " + string.Join(" ", words) + " (" + e.Message + ")");
        }
    }

    static float Number(string word) => float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);

    /// <summary>A control named as the pad's members: buttonSouth, dpad.up and so on.</summary>
    static ButtonControl Control(Gamepad pad, string name)
    {
        object target = pad;
        foreach (var part in name.Split('.'))
        {
            target = target.GetType().GetField(part)?.GetValue(target) ?? throw new ArgumentException("no control " + name);
        }
        return target as ButtonControl ?? throw new ArgumentException("no button " + name);
    }

    /// <summary>The object's name after its parents' names, joined by "/".</summary>
    public static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// One line for each visible sprite, image or text: path, world x y, colour, and fill when below
    /// 1; then the camera's x y.
    /// </summary>
    public static void Show()
    {
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            foreach (var part in go.GetComponents<Component>())
            {
                Color color;
                if (part is SpriteRenderer sprite && sprite.enabled) color = sprite.color;
                else if (part is Graphic graphic && graphic.enabled) color = graphic.color;
                else continue;
                if (color.a <= 0f) continue;
                var p = go.transform.position;
                string line = $"{Path(go)} {F(p.x)} {F(p.y)} {F(color.r)} {F(color.g)} {F(color.b)} {F(color.a)}";
                if (part is Image image && image.fillAmount < 1f) line += " fill=" + F(image.fillAmount);
                Console.WriteLine(line);
            }
        }
        var camera = Engine.Objects.FirstOrDefault(o => o.name == "Main Camera")?.transform.position;
        if (camera != null) Console.WriteLine($"Main Camera {F(camera.Value.x)} {F(camera.Value.y)}");
    }
}
