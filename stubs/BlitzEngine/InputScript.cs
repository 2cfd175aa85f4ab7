// Stand-in for the Blitz3D engine: reads the input script (env BLITZ_INPUT) and applies its events on the stand-in's clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BlitzEngine.Enums;

namespace BlitzEngine
{
    /// <summary>
    /// One event per line, <c>#</c> comments: <c>T COMMAND ARGS</c>, T in ms on the clock or <c>+N</c> after the previous line.
    /// <c>@NAME</c> starts lines for the program whose entry assembly is NAME. Commands: move X Y; click X Y [left|right];
    /// down|up left|right; key NAME[+NAME..]; keydown|keyup NAME[+NAME..]; type TEXT (\n Enter, \b Backspace); wheel N; end.
    /// 10 s of the clock after the last event the process ends with code 0.
    /// </summary>
    internal static class InputScript
    {
        static readonly List<KeyValuePair<long, Action>> Events;
        static readonly long Last;
        static int _next;

        static InputScript()
        {
            var path = Environment.GetEnvironmentVariable("BLITZ_INPUT");
            if (string.IsNullOrEmpty(path)) return;
            string program = Assembly.GetEntryAssembly()?.GetName().Name, section = null;
            var list = new List<KeyValuePair<long, Action>>();
            long prev = 0;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = Regex.Replace(raw, @"(^|\s)#.*$", "").Trim();
                if (line == "") continue;
                if (line[0] == '@') { section = line.Substring(1).Trim(); continue; }
                if (section != null && !string.Equals(section, program, StringComparison.OrdinalIgnoreCase)) continue;
                var m = Regex.Match(line, @"^(\+?)(\d+)\s+(\S+)\s*(.*)$");
                if (!m.Success) throw new FormatException("BLITZ_INPUT: bad line: " + raw);
                prev = (m.Groups[1].Value == "+" ? prev : 0) + long.Parse(m.Groups[2].Value);
                Parse(list, prev, m.Groups[3].Value.ToLowerInvariant(), m.Groups[4].Value);
            }
            Events = list.OrderBy(e => e.Key).ToList();
            Last = Events.Count > 0 ? Events[Events.Count - 1].Key : 0;
        }

        static void Parse(List<KeyValuePair<long, Action>> list, long t, string command, string arg)
        {
            void At(long time, Action act) => list.Add(new KeyValuePair<long, Action>(time, act));
            var a = arg.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "move":
                    At(t, () => Blitz3D.MoveMouse(int.Parse(a[0]), int.Parse(a[1])));
                    break;
                case "click":
                    int b = Button(a.Length > 2 ? a[2] : "left");
                    At(t, () => { Blitz3D.MoveMouse(int.Parse(a[0]), int.Parse(a[1])); Blitz3D.SetButton(b, true); });
                    At(t + 100, () => Blitz3D.SetButton(b, false));
                    break;
                case "down":
                case "up":
                    At(t, () => Blitz3D.SetButton(Button(a[0]), command == "down"));
                    break;
                case "key":
                case "keydown":
                case "keyup":
                    var keys = a[0].Split('+').Select(k => (int)(Keys)Enum.Parse(typeof(Keys), k, true)).ToList();
                    At(t, () => keys.ForEach(k => Blitz3D.SetKey(k, command != "keyup")));
                    if (command == "key") At(t + 100, () => keys.ForEach(k => Blitz3D.SetKey(k, false)));
                    break;
                case "type":
                    var text = arg.Replace("\\n", "\r").Replace("\\b", "\b");
                    At(t, () => { foreach (var c in text) Blitz3D.AddChar(c); });
                    break;
                case "wheel":
                    At(t, () => Blitz3D.AddWheel(int.Parse(a[0])));
                    break;
                case "end":
                    At(t, Blitz3D.End);
                    break;
                default:
                    throw new FormatException("BLITZ_INPUT: unknown command: " + command);
            }
        }

        static int Button(string name) => name.ToLowerInvariant() == "right" ? 2 : name.ToLowerInvariant() == "middle" ? 3 : 1;

        internal static void Pump(long clock)
        {
            if (Events == null) return;
            while (_next < Events.Count && Events[_next].Key <= clock) Events[_next++].Value();
            if (_next < Events.Count || clock < Last + 10000) return;
            Console.WriteLine("Script finished");
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }
}
