/*
 * Defines the fixed byte layouts of two packet headers, plain send and receive packet holders, and
 * helpers that convert between byte arrays and marshaled objects. It also classifies a received
 * packet as unrelated, successful or an error reply by the sign of its type.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

/// <summary>
/// Pack = 1 removes padding, so this header marshals to exactly 10 bytes: size 4, user index 4,
/// packet id 2.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode )]
internal class PacketHeader
{
    public uint miSize;
    public uint miUserIndex;
    public ushort miPacket;
}

/// <summary>
/// With Pack = 1 this header is 6 bytes: size 4, packet id 2.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode )]
internal class PayPacketHeader
{
    public uint miSize;
    public ushort miPacket;
}

public class SendPacket
{
    public ulong mlPacketNumber;
    public Int16 miPacketType;
    public byte[] mBaPacketData;
}

public class ReceivePacket
{
    public ulong mlPacketNumber;
    /// <summary>
    /// Signed, so that ReceiveErrorCheck can read a negative type as an error reply.
    /// </summary>
    public Int16 miPacketType;
    public byte[] mBaPacketData;
}

public class Packet
{
    /// <summary>
    /// Copies the bytes into unmanaged memory and marshals a new object of the given type from
    /// them; data should hold at least Marshal.SizeOf(type) bytes.
    /// </summary>
    public static System.Object ByteToStructure( byte[] data, Type type )
    {
        IntPtr buff = Marshal.AllocHGlobal( data.Length );
        Marshal.Copy( data, 0, buff, data.Length );
        System.Object obj = Marshal.PtrToStructure( buff, type );
        Marshal.FreeHGlobal( buff );

        return obj;
    }

    public static byte[] StructureToByte( System.Object obj )
    {
        int datasize = Marshal.SizeOf( obj );
        IntPtr buff = Marshal.AllocHGlobal( datasize );
        Marshal.StructureToPtr( obj, buff, false );
        byte[] data = new byte[ datasize ];
        Marshal.Copy( buff, data, 0, datasize );
        Marshal.FreeHGlobal( buff );

        return data;
    }

    /// <summary>
    /// Returns 0 when the packet belongs to another type, the Int16 error code from its first two
    /// bytes when the type is the negative of _PacketType, and 1 otherwise. With _PacketType 100,
    /// type 200 gives 0, type -100 gives the code, and type 100 gives 1.
    /// </summary>
    public static Int16 ReceiveErrorCheck( ReceivePacket oReceivePacket, UInt16 _PacketType )
    {
        if( Mathf.Abs( oReceivePacket.miPacketType ) != _PacketType )
            return 0;

        if( oReceivePacket.miPacketType == -_PacketType )
        {
            Int16 iErrorCode = BitConverter.ToInt16( oReceivePacket.mBaPacketData, 0 );
            Debug.Log( "Receive Error : " + oReceivePacket.miPacketType + ", Error Code : " + iErrorCode );

            return iErrorCode;
        }
        else
        {
            return 1;
        }
    }
}
