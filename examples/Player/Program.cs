// Not part of the game: the host program (the Unity player's part). Starts the game on the stand-ins, then
// reads commands, one a line, from standard input and answers each with the screen as text:
//   show | tap PATH | drag BALL BALL ... | back | wait SECONDS | quit        (quits also at EOF or Application.Quit)
// Options: --prefs FILE (PlayerPrefs file, default ~/.ballgame/prefs.txt), --seed N (random seed, default 1).
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BallGamePlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame", "prefs.txt");
            int seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out seed)) i++;
                else { Console.Error.WriteLine("usage: Player [--prefs FILE] [--seed N]"); return 2; }
            }

            Host host = Host.Start(prefs, seed);
            Answer(host, null);
            bool echo = Console.IsInputRedirected;
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                if (echo) Console.WriteLine("> " + line.Trim());
                string problem = null;
                switch (w[0])
                {
                    case "show": break;
                    case "tap":
                        problem = w.Length == 2 ? host.Tap(w[1]) : "usage: tap PATH";
                        break;
                    case "drag":
                        problem = host.Drag(w.Skip(1).ToArray());
                        break;
                    case "back":
                        Console.WriteLine(host.Back() ? "(back: the billing SDK's exit dialog was asked for)" : "(back: no exit dialog)");
                        break;
                    case "wait":
                        if (w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s >= 0) host.Wait(s);
                        else problem = "usage: wait SECONDS";
                        break;
                    case "quit": return 0;
                    default: problem = "commands: show, tap PATH, drag BALL BALL ..., back, wait SECONDS, quit"; break;
                }
                Answer(host, problem);
            }
            return 0;
        }

        static void Answer(Host host, string problem)
        {
            if (problem != null) Console.WriteLine("? " + problem);
            Console.Write(host.Screen());
            foreach (string e in host.NewErrors()) Console.WriteLine("! " + e);
            if (host.QuitRequested) Console.WriteLine("(the game quit)");
            Console.Out.Flush();
        }
    }
}
