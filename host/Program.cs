// Starts the game as the player would: the first scene, then device commands from standard input
// (or a piped file), one a line. PlayerPrefs are kept in PlayerPrefs.txt (or the file given with
// --prefs) so progress stays between runs.
using System;
using UnityEngine;

namespace Host
{
    static class Program
    {
        static void Main(string[] args)
        {
            string prefs = "PlayerPrefs.txt";
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--prefs")
                    prefs = args[i + 1];
            var host = new GameHost();
            PlayerPrefs.UseFile(prefs);
            host.Start();
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
                Console.Write(host.Run(line));
            if (!host.Quit)
                Application.Quit();
        }
    }
}
