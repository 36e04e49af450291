using System;
using System.Threading;

// A stand-in for the game's server (see Server.cs): GameServer HOST CHANNEL_PORT GAME_PORT PAY_PORT,
// e.g. GameServer 127.0.0.1 15000 15001 15002. The accounts live in memory until it stops.
public class Program
{
	public static int Main( string[] args )
	{
		if ( args.Length != 4 )
		{
			Console.Error.WriteLine( "usage: GameServer HOST CHANNEL_PORT GAME_PORT PAY_PORT" );
			return 1;
		}

		Server oServer = new Server();
		int[] iaPort = oServer.Start( args[0], Convert.ToInt32( args[1] ), Convert.ToInt32( args[2] ), Convert.ToInt32( args[3] ) );
		Console.WriteLine( "GameServer (stand-in) on " + args[0] + " : channel " + iaPort[0] + ", game " + iaPort[1] + ", pay " + iaPort[2] );

		Thread.Sleep( Timeout.Infinite );
		return 0;
	}
}
