// Stands in for the setup programs that the install wizard (012) runs as the steps of launcher.ini
// (the product's, MDAC's and the SDK's setups). The wizard passes the step's [OPSW] switches and its
// quoted [OPFILE]; this takes a first switch that is a number as the seconds the setup runs, says
// what it was given and exits, which is what the wizard waits for.
using System;
using System.Threading;

class SetupStep
{
	static void Main(string[] args)
	{
		int seconds;
		if (args.Length > 0 && int.TryParse(args[0], out seconds)) Thread.Sleep(seconds * 1000);
		Console.WriteLine("setup step done: " + string.Join(" ", args));
	}
}
