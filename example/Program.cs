// The example's start: the host's part of the Unity player. Commands come on standard input, one a
// line; `--kongregate` plays the portal page's part.
using System;
using System.Linq;

public static class Program {
	public static void Main(string[] args) {
		Host.Start(args.Contains("--kongregate"));
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null) {
			try {
				Console.Write(Host.Run(line));
			} catch (Exception e) {
				Console.WriteLine("error: " + e);
			}
		}
	}
}
