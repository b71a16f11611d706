// Runs the stand-in card-game server (stubs/CardServer) until the process is stopped (kill, Ctrl+C).
// Usage: CardServer.exe [host] [port] [id:password:gameMoney:bankMoney ...]
using System;

static class Program
{
	static void Main(string[] args)
	{
		string host = args.Length > 0 ? args[0] : "127.0.0.1";
		int port = args.Length > 1 ? int.Parse(args[1]) : 9100;
		var server = new CardServer.StandInServer(host, port);
		for (int i = 2; i < args.Length; ++i)
		{
			string[] a = args[i].Split(':');
			server.AddAccount(a[0], a[1], long.Parse(a[2]), long.Parse(a[3]));
		}
		server.Start();
		Console.WriteLine("stand-in card server on " + host + ":" + server.Port);
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}
}
