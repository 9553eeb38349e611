// The start: plays the Unity player's part. It builds the first scene and runs frames, reading commands from a file
// (first argument) or standard input: frames N, tap X Y, down X Y, move X Y, up X Y, key NAME, screen, quit.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		GameHost.Setup();
		GameHost.Start();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!GameHost.Execute(line, Console.Out))
				break;
		}
		return 0;
	}
}
