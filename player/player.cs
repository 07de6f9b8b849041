using System;

// Starts the level: options as the menu would set them, then one command a line from standard input,
// and one line of what the screen shows after each.
public static class player {
	public static void Main(string[] args)
	{
		levelScene scene = new levelScene(Array.IndexOf(args, "--free") >= 0, Array.IndexOf(args, "--inverted") >= 0,
			Array.IndexOf(args, "--wide") >= 0, Array.IndexOf(args, "--tutorial") >= 0);
		scene.wait(1 / 60f);
		Console.WriteLine(scene.screen());
		string line;
		while((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if(line.Trim() != "")
			{
			Console.WriteLine(scene.command(line.Trim()));
			}
		}
	}
}
