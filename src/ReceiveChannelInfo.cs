/*
 * Fixed, unpadded channel record: a server number plus two 30-character Unicode address buffers
 * and ports, 125 bytes in total.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveChannelInfo
{
    public Byte mBServerNo;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
    public string mGameServerIP;

    public UInt16 msGameServerPort;

    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
    public string mPayServerIP;

    public UInt16 msPayServerPort;
}
