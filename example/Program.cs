/*
 * Loads the scene named by the arguments, then runs commands from standard input; exits 2 on bad
 * arguments and 0 at end of input.
 */
using System;

namespace Example
{
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("usage: dotnet run --project example -- strategy | demo | gui TYPE");
				return 2;
			}
			Host host = new Host(Console.Out);
			if (!host.LoadScene(args)) return 2;
			host.Run(Console.In);
			return 0;
		}
	}
}
