// The start: `dotnet run --project example -- [--data DIR] [--cloud DIR] [--seed N]`, then one command a line.
using System;
using System.IO;

public static class Program {
	public static int Main(string[] args) {
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
		string cloud = null;
		int? seed = null;
		// Flags and values come in pairs, so a flag with no value after it is left unread, and an
		// unknown flag exits with 2 before any runner exists.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
				case "--data": data = args[i + 1]; break;
				case "--cloud": cloud = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				default:
					Console.Error.WriteLine("usage: [--data DIR] [--cloud DIR] [--seed N]");
					return 2;
			}
		}
		Runner runner = new Runner(data, cloud, seed);
		string line;
		while (!runner.ended && (line = Console.ReadLine()) != null) {
			try {
				Console.Write(runner.Do(line));
			}
			catch (ArgumentException e) {
				// A bad command prints its message, and the loop goes on to the next line.
				Console.WriteLine(e.Message);
			}
		}
		runner.Quit();
		return 0;
	}
}
