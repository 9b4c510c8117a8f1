// Stand-in for the Unity player: makes the first scene's GameplayMgr object, runs frames and reads
// commands from standard input, one a line: show, click PATH, wait SECONDS, open UIID, close UIID,
// back, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        public static void Main()
        {
            new GameObject("GameplayMgr").AddComponent<GameplayMgr>();
            // Only one frame runs before the first command; after that, frames and time advance
            // only when a command runs them, unlike the Unity player, whose frames run on their
            // own in real time.
            Run(Engine.RunFrame);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                string arg = parts.Length > 1 ? parts[1].Trim() : "";
                if (parts[0] == "quit") break;
                Run(() => Command(parts[0], arg));
            }
            Engine.Quit();
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine("[exception] " + e);
            }
        }

        private static void Command(string name, string arg)
        {
            switch (name)
            {
                case "show":
                    Console.Write(Show());
                    break;
                case "click":
                    Click(arg);
                    break;
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Engine.RunSeconds(seconds);
                    break;
                case "open":
                case "close":
                    var id = UIMgr.S.FindUIID(arg);
                    if (id == null) Console.WriteLine($"no panel named {arg}");
                    else if (name == "open") UIMgr.S.OpenPanel(id);
                    else UIMgr.S.ClosePanelAsUIID(id);
                    Engine.RunFrame();
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    Engine.RunFrame();
                    break;
                default:
                    Console.WriteLine($"unknown command: {name} {arg} (show, click PATH, wait SECONDS, open UIID, close UIID, back, quit)");
                    break;
            }
        }

        /// <summary>Presses the first pressable button among the active objects at PATH.</summary>
        private static void Click(string path)
        {
            var buttons = Engine.FindAll(path).Select(go => go.GetComponent<Button>()).Where(b => b != null).ToList();
            var button = buttons.FirstOrDefault(b => b.isPressable);
            if (button == null)
            {
                Console.WriteLine(buttons.Count == 0 ? $"no button at {path}" : $"the button at {path} is off");
                return;
            }
            // The touch handlers get an empty Gesture with no position or finger, unlike
            // EasyTouch, whose gestures carry the touch's data.
            EasyTouch.Touch();
            button.Press();
            Engine.RunFrame();
        }

        /// <summary>The active objects as an indented tree.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var go in Engine.s_Objects.Where(o => o.transform.parent == null && o.activeInHierarchy)) Show(sb, go.transform, 0);
            return sb.ToString();
        }

        private static void Show(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            var button = t.GetComponent<Button>();
            if (button != null) sb.Append(button.isPressable ? " [button]" : " [button off]");
            var text = t.GetComponent<Text>();
            if (text != null) sb.Append($" \"{text.text}\"");
            var image = t.GetComponent<Image>();
            if (image != null && image.sprite != null) sb.Append($" <{image.sprite.name}>");
            sb.AppendLine();
            foreach (var child in t.m_Children.Where(c => c.gameObject.m_ActiveSelf)) Show(sb, child, depth + 1);
        }
    }
}
