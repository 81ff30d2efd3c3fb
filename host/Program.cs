// Stands in for the engine's player: starts the game at scene 0 and reads typed commands from standard input.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Commands.Start(args.Length > 1 && args[0] == "--data" ? args[1] : null);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Commands.Run(line);
			if (output == null) break;
			if (output.Length > 0) Console.WriteLine(output);
		}
		Commands.Quit();
	}
}
