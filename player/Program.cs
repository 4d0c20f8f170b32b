using System;
using System.IO;

namespace FantasyJourney.Player
{
    // The start: registers the game's scenes and prefabs with the engine stand-in, loads IntroScene and runs the
    // typed commands (see README) one per line, from standard input or from the file named as the argument.
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 0;
            string file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--seed" && i + 1 < args.Length) seed = int.Parse(args[++i]);
                else file = args[i];
            }
            // FANTASY_JOURNEY_TRACE=1 prints every exception where it is thrown, also those the game catches itself
            if (Environment.GetEnvironmentVariable("FANTASY_JOURNEY_TRACE") == "1")
                AppDomain.CurrentDomain.FirstChanceException += (s, e) => Console.WriteLine("trace: " + e.Exception.GetType().Name + ": " + e.Exception.Message + " " + e.Exception.StackTrace);
            var player = new GamePlayer(Console.Out);
            player.Start(seed);
            TextReader input = file != null ? new StreamReader(file) : Console.In;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!player.Execute(line)) break;
            }
            return 0;
        }
    }
}
