using System;
using System.IO;
using System.Text;

// Plays the game through the host's commands, as a player types them, with fresh saved data.
public static class Play
{
	public static string DataPath;

	public static void Start(string dataPath = null)
	{
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Commands.Start(DataPath);
	}

	// A second start of the game on the same saved data.
	public static void Restart()
	{
		Commands.Quit();
		Commands.Start(DataPath);
	}

	// Runs the commands; returns what the host and the stand-ins printed.
	public static string Do(params string[] commands)
	{
		var output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			foreach (string command in commands)
			{
				string printed = Commands.Run(command);
				if (!string.IsNullOrEmpty(printed)) output.WriteLine(printed);
			}
		}
		finally { Console.SetOut(console); }
		return output.ToString();
	}
}
