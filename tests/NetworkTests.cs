/*
 * Checks the client's wire layer piece by piece: a request struct marshals to packed little-endian
 * bytes, IPacketStream reads fields from a movable pointer, RC4 matches a known keystream, and the
 * billing callback grants nothing on an unpaid answer. The last test joins a NetworkManager to two
 * loopback listeners and plays the server side of the channel handshake with StepUntil, ReadAsync
 * and WriteFrame while Engine.Step drives the client. It then checks that the next game packet
 * goes to the port the reply named. The two tests that build game objects reset the engine first.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void SendItemEquipReleaseMarshalsToItsWireLayout()
    {
        // The fields take one, one, eight and four bytes with no padding between them, each least
        // significant byte first, so 0x0102030405060708 lands as 8 down to 1 and 0xAABBCCDD as DD
        // CC BB AA.
        byte[] body = Packet.StructureToByte(new SendItemEquipRelease(1, 3, 0x0102030405060708UL, 0xAABBCCDDu));

        Assert.Equal(new byte[] { 1, 3, 8, 7, 6, 5, 4, 3, 2, 1, 0xDD, 0xCC, 0xBB, 0xAA }, body);
    }

    [Fact]
    public void PacketStreamReadsACountAndRowsLittleEndianFromThePointer()
    {
        IPacketStream stream = new IPacketStream(new byte[] { 7, 2, 0, 0x78, 0x56, 0x34, 0x12, 0xFF, 0xFF, 0xFF, 0xFF });
        stream.StartReadStream();
        Assert.Equal(7, stream.ReadByte());

        // Setting miPointer moves the read position directly: from offset 1 the Int16 reads 2,0 as
        // 2, the UInt32 reads 78 56 34 12 as 0x12345678, and four 0xFF bytes read as Int32 -1.
        stream.miPointer = 1;
        Assert.Equal(2, stream.ReadInt16());
        Assert.Equal(0x12345678u, stream.ReadUInt32());
        Assert.Equal(-1, stream.ReadInt32());
    }

    // The body cipher is plain RC4: the published keystream of the key 8b37641910833222772a,
    // whose key schedule swaps an entry with itself.
    [Fact]
    public void RC4GivesTheStandardKeystream()
    {
        byte[] text = new byte[16];
        // Encoding an all-zero buffer leaves exactly the keystream in it; ToSByte reinterprets the
        // key bytes because the cipher takes sbyte keys.
        new RC4().EnCode(ref text, text.Length, ToSByte(new byte[] { 0x8b, 0x37, 0x64, 0x19, 0x10, 0x83, 0x32, 0x22, 0x77, 0x2a }));

        Assert.Equal(new byte[] { 0xab, 0x65, 0xc2, 0x6e, 0xdd, 0xb2, 0x87, 0x60, 0x0d, 0xb2, 0xfd, 0xa1, 0x0d, 0x1e, 0x60, 0x5c }, text);
    }

    [Fact]
    public void InAppGrantsAndSendsNothingWhenTheBillingAnswersUnpaid()
    {
        Engine.Reset();
        PlayerPrefs.DeleteKey("InAppParam1");
        GameManager oGame;
        // If the first access to the instance throws, it is asked for once more; a second failure
        // fails the test.
        try { oGame = GameManager.Instance; }
        catch (Exception) { oGame = GameManager.Instance; }
        int iCubic = oGame.miCubic;

        InApp.Instance.EndSetCheckInfo();

        Assert.Equal(iCubic, oGame.miCubic);
        Assert.False(PlayerPrefs.HasKey("InAppParam1"));
    }

    // The channel server is the setting; its reply names the game server, where game packets go.
    // Each frame is the plain header plus the body RC4-encoded with the connection's key.
    [Fact]
    public void PacketsTravelAsHeaderAndEncodedBodyAndRepliesReachOnReceive()
    {
        Engine.Reset();
        TcpListener channel = new TcpListener(IPAddress.Loopback, 0);
        TcpListener game = new TcpListener(IPAddress.Loopback, 0);
        channel.Start();
        game.Start();
        PlayerPrefs.SetString(NetworkManager.CHANNEL_SERVER_IP_KEY, "127.0.0.1");
        PlayerPrefs.SetInt(NetworkManager.CHANNEL_SERVER_PORT_KEY, ((IPEndPoint)channel.LocalEndpoint).Port);
        // The address keys are set before the manager is added so that its channel connection
        // targets the listener's system-chosen port.
        NetworkManager oManager = Engine.AddSceneObject("NetworkManager", typeof(NetworkManager)).GetComponent<NetworkManager>();
        try
        {
            NetworkInGame.AddSendPacket(PacketType.PT_L_TCP_CHANNEL_INFO, new SendChannelInfo("AOS", "1.0"));
            NetworkStream channelStream = StepUntil(channel.AcceptTcpClientAsync()).GetStream();
            // The client first sends its four-byte key, then a ten-byte header with the UInt32
            // frame length at offset 0 and the UInt16 packet number at offset 8; 120 is 10 header
            // bytes plus the 110-byte body.
            sbyte[] key = ToSByte(StepUntil(ReadAsync(channelStream, 4)));
            byte[] header = StepUntil(ReadAsync(channelStream, 10));
            byte[] body = StepUntil(ReadAsync(channelStream, 110));

            Assert.Equal(120u, BitConverter.ToUInt32(header, 0));
            Assert.Equal((ushort)10000, BitConverter.ToUInt16(header, 8));
            new RC4().DeCode(ref body, body.Length, key);
            Assert.Equal(Packet.StructureToByte(new SendChannelInfo("AOS", "1.0")), body);

            ReceiveChannelInfo reply = new ReceiveChannelInfo();
            reply.mBServerNo = 2;
            reply.mGameServerIP = "127.0.0.1";
            reply.msGameServerPort = (ushort)((IPEndPoint)game.LocalEndpoint).Port;
            reply.mPayServerIP = "127.0.0.1";
            reply.msPayServerPort = 1;
            // The reply is encoded with RC4.SwapKey of the client's key, so traffic towards the
            // client uses a key derived from the one the client sent.
            WriteFrame(channelStream, 10000, Packet.StructureToByte(reply), RC4.SwapKey(key));
            // The server number is set only after the client has read and decoded the reply, so
            // waiting on it also means the game port has been stored.
            StepUntil(() => oManager.mBServerNo == 2);
            Assert.Equal((int)reply.msGameServerPort, oManager.miGameServerPort);

            // The user index fills header bytes 4 to 7 of game packets; PT_G_TCP_LIVE has no body,
            // so its frame is just the ten-byte header.
            oManager.miUserIndex = 77;
            NetworkInGame.AddSendPacket(PacketType.PT_G_TCP_LIVE, null);
            NetworkStream gameStream = StepUntil(game.AcceptTcpClientAsync()).GetStream();
            // The game connection also opens with a four-byte key, read and discarded here.
            StepUntil(ReadAsync(gameStream, 4));
            byte[] live = StepUntil(ReadAsync(gameStream, 10));
            Assert.Equal(10u, BitConverter.ToUInt32(live, 0));
            Assert.Equal(77u, BitConverter.ToUInt32(live, 4));
            Assert.Equal((ushort)11000, BitConverter.ToUInt16(live, 8));
        }
        finally
        {
            oManager.CloseAll();
            channel.Stop();
            game.Stop();
        }
    }

    // Runs frames (as the player does) until the server side has what it waits for.
    static T StepUntil<T>(Task<T> task)
    {
        // The task finishes on the thread pool, but the client only moves on inside Engine.Step,
        // so the wait keeps stepping frames.
        StepUntil(() => task.IsCompleted);
        return task.Result;
    }

    static void StepUntil(Func<bool> done)
    {
        // At most 500 rounds of a 0.02 s step plus a 10 ms sleep, roughly five seconds of wall
        // time, before the final assert fails the test.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    static Task<byte[]> ReadAsync(NetworkStream stream, int count)
    {
        return Task.Run(() =>
        {
            byte[] data = new byte[count];
            // ReadExactly blocks until all count bytes arrive or throws at end of stream, which is
            // why it runs off the test thread.
            stream.ReadExactly(data, 0, count);
            return data;
        });
    }

    /// <summary>
    /// Builds a frame as the client does: body encoded in place, a length that counts the ten
    /// header bytes, bytes 4 to 7 left zero, the packet number at offset 8.
    /// </summary>
    static void WriteFrame(NetworkStream stream, ushort packet, byte[] body, sbyte[] key)
    {
        new RC4().EnCode(ref body, body.Length, key);
        byte[] frame = new byte[10 + body.Length];
        BitConverter.GetBytes((uint)frame.Length).CopyTo(frame, 0);
        BitConverter.GetBytes(packet).CopyTo(frame, 8);
        body.CopyTo(frame, 10);
        stream.Write(frame, 0, frame.Length);
    }

    static sbyte[] ToSByte(byte[] data)
    {
        sbyte[] result = new sbyte[data.Length];
        Buffer.BlockCopy(data, 0, result, 0, data.Length);
        return result;
    }
}
