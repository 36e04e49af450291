using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// A stand-in for the game's server. Three TCP listeners on one host:
// - channel (login) port: PT_L_TCP_CHANNEL_INFO, whose reply names this host's game and pay ports;
// - game port: every PT_G_ request of NetworkInGame.AddSendPacket;
// - pay port: PT_P_TCP_LIVE, DISCONNECT, SET_CHECKINFO, GET_CHECKINFO.
// The frames are those of NetworkManager (see its top comment): the client's 4-byte key K in the
// clear, then per packet a clear header (u32 size of the whole frame, u32 user index, u16 id; the pay
// port's header has no user index) and the body RC4.EnCode'd on its own, with K from the client
// and with RC4.SwapKey(K) back. An error reply carries -id and a body that starts with the i16 code.
// Handlers (one method per id) answer each request from the accounts it keeps in memory.
public class Server
{
	const int HEADER_SIZE = 10;
	const int PAY_HEADER_SIZE = 6;

	public Handlers mHandlers;

	private object mLock = new object();
	private List<TcpListener> mListenerList = new List<TcpListener>();
	private List<TcpClient> mClientList = new List<TcpClient>();

	public Server()
	{
		mHandlers = new Handlers( new RefData() );
	}

	/// <summary>
	/// Binds the three ports on sHost (port 0 takes any free port) and serves them on background
	/// threads. Returns the bound channel, game and pay ports.
	/// </summary>
	public int[] Start( string sHost, int iChannelPort, int iGamePort, int iPayPort )
	{
		IPAddress oAddress = IPAddress.Parse( sHost );
		int[] iaPort = new int[3];
		iaPort[0] = Listen( oAddress, iChannelPort, false );
		iaPort[1] = Listen( oAddress, iGamePort, false );
		iaPort[2] = Listen( oAddress, iPayPort, true );

		mHandlers.mHost = sHost;
		mHandlers.miGamePort = iaPort[1];
		mHandlers.miPayPort = iaPort[2];

		return iaPort;
	}

	public void Stop()
	{
		lock ( mLock )
		{
			foreach ( TcpListener oListener in mListenerList )
			{
				oListener.Stop();
			}
			foreach ( TcpClient oClient in mClientList )
			{
				oClient.Close();
			}
			mListenerList.Clear();
			mClientList.Clear();
		}
	}

	private int Listen( IPAddress oAddress, int iPort, bool bPay )
	{
		TcpListener oListener = new TcpListener( oAddress, iPort );
		oListener.Start();
		lock ( mLock )
		{
			mListenerList.Add( oListener );
		}

		Thread oThread = new Thread( () => AcceptLoop( oListener, bPay ) );
		oThread.IsBackground = true;
		oThread.Start();

		return ( (IPEndPoint)oListener.LocalEndpoint ).Port;
	}

	private void AcceptLoop( TcpListener oListener, bool bPay )
	{
		try
		{
			while ( true )
			{
				TcpClient oClient = oListener.AcceptTcpClient();
				lock ( mLock )
				{
					mClientList.Add( oClient );
				}

				Thread oThread = new Thread( () => Serve( oClient, bPay ) );
				oThread.IsBackground = true;
				oThread.Start();
			}
		}
		catch ( Exception )
		{
			// The listener was stopped.
		}
	}

	// One connection: the key, then request frames, each answered by one reply frame.
	private void Serve( TcpClient oClient, bool bPay )
	{
		int iHeaderSize = bPay ? PAY_HEADER_SIZE : HEADER_SIZE;
		RC4 oRC4 = new RC4();

		try
		{
			NetworkStream oStream = oClient.GetStream();
			byte[] BaKey = new byte[4];
			if ( !ReadFull( oStream, BaKey ) )
			{
				return;
			}
			sbyte[] aKey = new sbyte[4];
			Buffer.BlockCopy( BaKey, 0, aKey, 0, 4 );
			sbyte[] aSendKey = RC4.SwapKey( aKey );

			byte[] BaHeader = new byte[iHeaderSize];
			while ( ReadFull( oStream, BaHeader ) )
			{
				int iSize = (int)BitConverter.ToUInt32( BaHeader, 0 );
				uint iUserIndex = bPay ? 0 : BitConverter.ToUInt32( BaHeader, 4 );
				ushort iPacket = BitConverter.ToUInt16( BaHeader, iHeaderSize - 2 );
				if ( iSize < iHeaderSize )
				{
					break;
				}

				byte[] BaBody = new byte[iSize - iHeaderSize];
				if ( !ReadFull( oStream, BaBody ) )
				{
					break;
				}
				oRC4.DeCode( ref BaBody, BaBody.Length, aKey );

				short sReplyPacket;
				byte[] BaReply;
				lock ( mLock )
				{
					BaReply = mHandlers.Handle( iPacket, ref iUserIndex, BaBody );
					sReplyPacket = (short)iPacket;
					if ( BaReply == null )
					{
						// 에러 : -id 와 2바이트 코드
						sReplyPacket = (short)-iPacket;
						BaReply = BitConverter.GetBytes( mHandlers.msErrorCode );
					}
				}

				byte[] BaFrame = MakeFrame( sReplyPacket, iUserIndex, BaReply, aSendKey, bPay, oRC4 );
				oStream.Write( BaFrame, 0, BaFrame.Length );

				if ( iPacket == (ushort)PacketType.PT_P_TCP_DISCONNECT )
				{
					break;
				}
			}
		}
		catch ( Exception )
		{
			// The client closed the connection, or the server stopped.
		}
		finally
		{
			oClient.Close();
			lock ( mLock )
			{
				mClientList.Remove( oClient );
			}
		}
	}

	private static byte[] MakeFrame( short sPacket, uint iUserIndex, byte[] BaBody, sbyte[] aKey, bool bPay, RC4 oRC4 )
	{
		int iHeaderSize = bPay ? PAY_HEADER_SIZE : HEADER_SIZE;
		byte[] BaData = (byte[])BaBody.Clone();
		oRC4.EnCode( ref BaData, BaData.Length, aKey );

		byte[] BaFrame = new byte[iHeaderSize + BaData.Length];
		BitConverter.GetBytes( (uint)BaFrame.Length ).CopyTo( BaFrame, 0 );
		if ( !bPay )
		{
			BitConverter.GetBytes( iUserIndex ).CopyTo( BaFrame, 4 );
		}
		BitConverter.GetBytes( unchecked( (ushort)sPacket ) ).CopyTo( BaFrame, iHeaderSize - 2 );
		BaData.CopyTo( BaFrame, iHeaderSize );

		return BaFrame;
	}

	private static bool ReadFull( NetworkStream oStream, byte[] BaData )
	{
		int iRead = 0;
		while ( iRead < BaData.Length )
		{
			int iCount = oStream.Read( BaData, iRead, BaData.Length - iRead );
			if ( iCount <= 0 )
			{
				return false;
			}
			iRead += iCount;
		}

		return true;
	}
}
