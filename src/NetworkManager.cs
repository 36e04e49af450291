using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

// Frame format (every connection, both directions; all integers little-endian)
// - Right after connecting, the client writes a 4-byte key K = RC4.GetKey() in the clear, with no
//   header. It is the connection's key until the socket closes; a new connection gets a new key.
// - Then every packet is a header in the clear followed by the body:
//     channel and game servers: PacketHeader    { u32 miSize, u32 miUserIndex, u16 miPacket } (10 B)
//     pay server:               PayPacketHeader { u32 miSize, u16 miPacket }                  (6 B)
//   miSize is the whole frame, header + body. miUserIndex is the index of the login reply (0 before
//   the login). miPacket is the packet id as u16; the reply carries the request's id, an error reply
//   carries -id (65536 - id) and a body that starts with the i16 error code.
// - The body (Packet.StructureToByte of the class, or the stream's written bytes; it may be empty) is
//   RC4.EnCode'd on its own, the keystream restarting for each packet: client to server with K,
//   server to client with RC4.SwapKey(K).
// Routing: ids 10000-10999 (PT_L_) go to the channel (login) server, whose address is the setting
// PlayerPrefs "ChannelServerIP" (string) / "ChannelServerPort" (int); the other SendClassPacket /
// SendStreamPacket ids go to the game server that the channel reply named (mGameServerIP,
// miGameServerPort), and the Pay variants to the pay server (mPayServerIP, miPayServerPort). A
// connection opens when a packet is queued for it, and reopens for the next packet once closed.
// Replies are read on a background thread per connection and handed to NetworkInGame.OnReceive on
// the main thread, from Update.
public class NetworkManager : MonoBehaviour
{
	public const string CHANNEL_SERVER_IP_KEY = "ChannelServerIP";
	public const string CHANNEL_SERVER_PORT_KEY = "ChannelServerPort";

	private static NetworkManager sInstance;

	// From the channel reply (ReadChannelInfo). Server number 0 turns ads and the notice button off.
	public byte mBServerNo;
	public string mGameServerIP = string.Empty;
	public int miGameServerPort;
	public string mPayServerIP = string.Empty;
	public int miPayServerPort;

	// From the login reply (ReadLogin); written in every channel/game header.
	public uint miUserIndex;

	// Set by the login start; the relogin after error -3010 sends them again.
	public string mPlatform = string.Empty;
	public string mUserId = string.Empty;
	public string mServerVersion = string.Empty;

	private NetworkInGame mNetworkInGame;
	private ulong mlPacketNumber;

	private Connection mChannelConnection = new Connection("Channel", false);
	private Connection mGameConnection = new Connection("Game", false);
	private Connection mPayConnection = new Connection("Pay", true);

	public static NetworkManager Instance
	{
		get
		{
			if(!sInstance)
			{
				sInstance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;

				if(!sInstance)
				{
					GameObject oGObj = new GameObject("NetworkManager");
					sInstance = oGObj.AddComponent<NetworkManager>();
				}
			}

			return sInstance;
		}
	}

	void Awake()
	{
		sInstance = this;

		// OnReceive runs instance callbacks (EndReLogin, the store popup), so the NetworkInGame
		// lives on this persistent object.
		mNetworkInGame = gameObject.GetComponent<NetworkInGame>();
		if(!mNetworkInGame)
		{
			mNetworkInGame = gameObject.AddComponent<NetworkInGame>();
		}

		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		// Replies first, so that what their handlers queue goes out in the same frame.
		DispatchReceive(mChannelConnection);
		DispatchReceive(mGameConnection);
		DispatchReceive(mPayConnection);

		mChannelConnection.Flush(PlayerPrefs.GetString(CHANNEL_SERVER_IP_KEY, string.Empty), PlayerPrefs.GetInt(CHANNEL_SERVER_PORT_KEY, 0), miUserIndex);
		mGameConnection.Flush(mGameServerIP, miGameServerPort, miUserIndex);
		mPayConnection.Flush(mPayServerIP, miPayServerPort, miUserIndex);
	}

	void OnDestroy()
	{
		CloseAll();
	}

	void OnApplicationQuit()
	{
		CloseAll();
	}

	public void CloseAll()
	{
		mChannelConnection.Close();
		mGameConnection.Close();
		mPayConnection.Close();
	}

	private void DispatchReceive(Connection oConnection)
	{
		ReceivePacket oReceivePacket;
		while((oReceivePacket = oConnection.PopReceive()) != null)
		{
			mNetworkInGame.OnReceive(oReceivePacket);
		}
	}

	public void SendClassPacket(int iPacketType, System.Object oSendPacket)
	{
		GetConnection(iPacketType).Enqueue(MakeSendPacket(iPacketType, Packet.StructureToByte(oSendPacket)));
	}

	public void SendStreamPacket(int iPacketType, IPacketStream stStream)
	{
		GetConnection(iPacketType).Enqueue(MakeSendPacket(iPacketType, stStream.GetWriteData()));
	}

	public void SendClassPayPacket(int iPacketType, System.Object oSendPacket)
	{
		mPayConnection.Enqueue(MakeSendPacket(iPacketType, Packet.StructureToByte(oSendPacket)));
	}

	public void SendStreamPayPacket(int iPacketType, IPacketStream stStream)
	{
		mPayConnection.Enqueue(MakeSendPacket(iPacketType, stStream.GetWriteData()));
	}

	// Drops every packet not yet written (the relogin after -3010 queues its own batch).
	public void ClearAllSendQueue()
	{
		mChannelConnection.ClearSendQueue();
		mGameConnection.ClearSendQueue();
		mPayConnection.ClearSendQueue();
	}

	private Connection GetConnection(int iPacketType)
	{
		if(iPacketType >= 10000 && iPacketType < 11000)
		{
			return mChannelConnection;
		}

		return mGameConnection;
	}

	private SendPacket MakeSendPacket(int iPacketType, byte[] BaBody)
	{
		SendPacket oSendPacket = new SendPacket();
		oSendPacket.mlPacketNumber = ++mlPacketNumber;
		oSendPacket.miPacketType = (Int16)iPacketType;
		oSendPacket.mBaPacketData = BaBody;

		return oSendPacket;
	}

	/// <summary>
	/// One TCP connection: the send queue written from the main thread, and a background thread that
	/// connects and then reads the replies into the receive queue.
	/// </summary>
	private class Connection
	{
		private enum State { Closed, Connecting, Open, Failed }

		private string mName;
		private bool mbPay;
		private object mLock = new object();
		private List<SendPacket> mSendQueue = new List<SendPacket>();
		private Queue<ReceivePacket> mReceiveQueue = new Queue<ReceivePacket>();

		private State meState = State.Closed;
		private int miGeneration;
		private string mError;
		private TcpClient mClient;
		private NetworkStream mStream;
		private sbyte[] maKey;
		private RC4 mRC4 = new RC4();

		public Connection(string Name, bool bPay)
		{
			mName = Name;
			mbPay = bPay;
		}

		private int HeaderSize
		{
			get { return mbPay ? Marshal.SizeOf(typeof(PayPacketHeader)) : Marshal.SizeOf(typeof(PacketHeader)); }
		}

		public void Enqueue(SendPacket oSendPacket)
		{
			lock(mLock)
			{
				mSendQueue.Add(oSendPacket);
			}
		}

		public void ClearSendQueue()
		{
			lock(mLock)
			{
				mSendQueue.Clear();
			}
		}

		public ReceivePacket PopReceive()
		{
			lock(mLock)
			{
				return mReceiveQueue.Count > 0 ? mReceiveQueue.Dequeue() : null;
			}
		}

		// Main thread: connects when packets wait, and writes them once the connection is open.
		public void Flush(string sHost, int iPort, uint iUserIndex)
		{
			List<SendPacket> oSendList;
			NetworkStream oStream;
			sbyte[] aKey;

			lock(mLock)
			{
				if(meState == State.Failed)
				{
					// The packets that waited for this connection cannot go anywhere.
					UnityEngine.Debug.LogError("NetworkManager : " + mName + " server " + sHost + ":" + iPort + " : " + mError + ", " + mSendQueue.Count + " packets dropped");
					mSendQueue.Clear();
					meState = State.Closed;
					return;
				}

				if(mSendQueue.Count == 0 || meState == State.Connecting)
				{
					return;
				}

				if(meState == State.Closed)
				{
					meState = State.Connecting;
					int iGeneration = ++miGeneration;
					Thread oThread = new Thread(() => ConnectAndRead(sHost, iPort, iGeneration));
					oThread.IsBackground = true;
					oThread.Name = "NetworkManager " + mName;
					oThread.Start();
					return;
				}

				oSendList = new List<SendPacket>(mSendQueue);
				mSendQueue.Clear();
				oStream = mStream;
				aKey = maKey;
			}

			try
			{
				foreach(SendPacket oSendPacket in oSendList)
				{
					byte[] BaFrame = MakeFrame(oSendPacket, iUserIndex, aKey);
					oStream.Write(BaFrame, 0, BaFrame.Length);
				}
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError("NetworkManager : " + mName + " write failed : " + e.Message);
				Close();
			}
		}

		private byte[] MakeFrame(SendPacket oSendPacket, uint iUserIndex, sbyte[] aKey)
		{
			int iBodySize = oSendPacket.mBaPacketData.Length;
			byte[] BaBody = (byte[])oSendPacket.mBaPacketData.Clone();
			mRC4.EnCode(ref BaBody, iBodySize, aKey);

			byte[] BaHeader;
			if(mbPay)
			{
				PayPacketHeader oHeader = new PayPacketHeader();
				oHeader.miSize = (uint)(HeaderSize + iBodySize);
				oHeader.miPacket = unchecked((ushort)oSendPacket.miPacketType);
				BaHeader = Packet.StructureToByte(oHeader);
			}
			else
			{
				PacketHeader oHeader = new PacketHeader();
				oHeader.miSize = (uint)(HeaderSize + iBodySize);
				oHeader.miUserIndex = iUserIndex;
				oHeader.miPacket = unchecked((ushort)oSendPacket.miPacketType);
				BaHeader = Packet.StructureToByte(oHeader);
			}

			byte[] BaFrame = new byte[BaHeader.Length + iBodySize];
			System.Buffer.BlockCopy(BaHeader, 0, BaFrame, 0, BaHeader.Length);
			System.Buffer.BlockCopy(BaBody, 0, BaFrame, BaHeader.Length, iBodySize);

			return BaFrame;
		}

		public void Close()
		{
			lock(mLock)
			{
				++miGeneration;
				if(mClient != null)
				{
					mClient.Close();
				}
				mClient = null;
				mStream = null;
				meState = State.Closed;
			}
		}

		// Background thread.
		private void ConnectAndRead(string sHost, int iPort, int iGeneration)
		{
			TcpClient oClient = new TcpClient();
			NetworkStream oStream;
			sbyte[] aKey = RC4.GetKey();

			try
			{
				oClient.NoDelay = true;
				oClient.Connect(sHost, iPort);
				oStream = oClient.GetStream();

				byte[] BaKey = new byte[aKey.Length];
				System.Buffer.BlockCopy(aKey, 0, BaKey, 0, aKey.Length);
				oStream.Write(BaKey, 0, BaKey.Length);
			}
			catch(Exception e)
			{
				oClient.Close();
				lock(mLock)
				{
					if(iGeneration == miGeneration)
					{
						mError = e.Message;
						meState = State.Failed;
					}
				}
				return;
			}

			lock(mLock)
			{
				if(iGeneration != miGeneration)
				{
					oClient.Close();
					return;
				}
				mClient = oClient;
				mStream = oStream;
				maKey = aKey;
				meState = State.Open;
			}

			ReadLoop(oStream, RC4.SwapKey(aKey));

			lock(mLock)
			{
				if(iGeneration == miGeneration)
				{
					oClient.Close();
					mClient = null;
					mStream = null;
					meState = State.Closed;
				}
			}
		}

		private void ReadLoop(NetworkStream oStream, sbyte[] aReceiveKey)
		{
			RC4 oRC4 = new RC4();
			int iHeaderSize = HeaderSize;
			byte[] BaHeader = new byte[iHeaderSize];
			ulong lPacketNumber = 0;

			try
			{
				while(ReadFull(oStream, BaHeader))
				{
					uint iSize;
					ushort iPacket;
					if(mbPay)
					{
						PayPacketHeader oHeader = (PayPacketHeader)Packet.ByteToStructure(BaHeader, typeof(PayPacketHeader));
						iSize = oHeader.miSize;
						iPacket = oHeader.miPacket;
					}
					else
					{
						PacketHeader oHeader = (PacketHeader)Packet.ByteToStructure(BaHeader, typeof(PacketHeader));
						iSize = oHeader.miSize;
						iPacket = oHeader.miPacket;
					}

					byte[] BaBody = new byte[(int)iSize - iHeaderSize];
					if(!ReadFull(oStream, BaBody))
					{
						break;
					}
					oRC4.DeCode(ref BaBody, BaBody.Length, aReceiveKey);

					ReceivePacket oReceivePacket = new ReceivePacket();
					oReceivePacket.mlPacketNumber = ++lPacketNumber;
					oReceivePacket.miPacketType = unchecked((Int16)iPacket);
					oReceivePacket.mBaPacketData = BaBody;

					lock(mLock)
					{
						mReceiveQueue.Enqueue(oReceivePacket);
					}
				}
			}
			catch(Exception e)
			{
				// Closed by Close() or by the server, or a broken frame.
				Debug.Log("NetworkManager : " + mName + " connection ended : " + e.Message);
			}
		}

		private static bool ReadFull(NetworkStream oStream, byte[] BaData)
		{
			int iRead = 0;
			while(iRead < BaData.Length)
			{
				int iCount = oStream.Read(BaData, iRead, BaData.Length - iRead);
				if(iCount <= 0)
				{
					return false;
				}
				iRead += iCount;
			}

			return true;
		}
	}
}
