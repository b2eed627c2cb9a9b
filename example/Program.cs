using System;

namespace Example
{
    // The start: plays Unity's part. Builds the first scene, runs the frames and reads one command a line.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var game = new GameConsole(Console.Out);
            game.Start();
            string line;
            while (!game.Finished && (line = Console.ReadLine()) != null)
                game.Execute(line);
            return 0;
        }
    }
}
