/*
 * The start: does the engine's part and no more. It starts the cross-promotion server stand-in and
 * points the cross-ad setting at it, loads the start prefab, then reads commands from standard
 * input, one a line, until the input ends:
 *   wait <seconds>              advance game time
 *   tap <name> | tap <x> <y>    tap an active object (name or path suffix) or a screen point
 *   swipe <name> <dir> | swipe <x> <y> <dir>   drag 80 px left, right, up or down
 *   show                        print what the screen shows
 */
using System;
using System.Globalization;
using CrossAd.Server;
using TorviVio.CrossAd;
using UnityEngine;

using (var server = CrossAdServer.Start())
{
    SDKSettingBase<CrossAdSetting>.Ins.ServerUrl = server.Url;
    Engine.Start("Start");
    Engine.Frame();

    string line;
    while ((line = Console.ReadLine()) != null)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) continue;
        try
        {
            switch (words[0])
            {
                case "wait": Engine.Advance(Num(words[1])); break;
                case "tap": Engine.Tap(Point(words)); break;
                case "swipe": Swipe(words); break;
                case "show": Console.Write(Engine.Describe()); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(line + ": " + e.Message);
        }
    }
}

static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

// "<x> <y>" or "<name>" after the command word.
static Vector2 Point(string[] args)
{
    if (args.Length > 2 && float.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) return new Vector2(x, Num(args[2]));
    var go = Engine.Find(args[1]);
    if (go == null) throw new ArgumentException("no active object " + args[1]);
    return Engine.CenterOf(go);
}

static void Swipe(string[] args)
{
    Vector2 from = Point(args);
    Vector2 by;
    switch (args[args.Length - 1])
    {
        case "left": by = new Vector2(-80, 0); break;
        case "right": by = new Vector2(80, 0); break;
        case "up": by = new Vector2(0, 80); break;
        case "down": by = new Vector2(0, -80); break;
        default: throw new ArgumentException("direction is left, right, up or down");
    }
    Engine.Drag(from, from + by);
}
