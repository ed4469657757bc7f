/*
 * The player: the one short example that does the Unity host's part. Started in a folder holding
 * Setting.conf, it registers the scenes, loads the start scene and runs the frame loop (a speed
 * factor may be given as the first argument), printing the log. Typed commands: click <object
 * path>, touch, gui <label>, screen, quit.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            float speed = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1f;
            var commands = new ConcurrentQueue<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
            }) { IsBackground = true };
            reader.Start();

            Scenes.Register();
            SceneManager.LoadScene(Scenes.Start);
            bool quit = false;
            EngineHost.RunPaced(speed, () =>
            {
                while (commands.TryDequeue(out string line)) quit |= Execute(line.Trim());
                return quit;
            });
            Console.WriteLine("player stopped");
            return 0;
        }

        static bool Execute(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "click":
                    Console.WriteLine(EngineHost.Click(argument) ? "clicked " + argument : "no active, interactable button at " + argument);
                    break;
                case "touch":
                    EngineHost.Touch();
                    break;
                case "gui":
                    EngineHost.PressGui(argument);
                    break;
                case "screen":
                    Console.Write(EngineHost.Dump());
                    break;
                case "quit":
                    return true;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: click <object path>, touch, gui <label>, screen, quit");
                    break;
            }
            return false;
        }
    }
}
