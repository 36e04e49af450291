/*
 * Packed login record with no padding; the 50-character Unicode nick takes 100 bytes, making the
 * whole record 140 bytes.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveLogin
{
    public UInt32 miUserIndex;
    
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
    public string mNick;

    public UInt32 miCubic;
    public UInt32 miBuyCubic;

    public UInt32 miGold;
    public UInt32 miExp;

    public Int16 msInvenCount;
    public Byte mBDailyDungeonTicketCount;
    /// <summary>
    /// Eight-byte time value that starts at byte offset 123 under Pack = 1, so it is not 8-aligned.
    /// </summary>
    public UInt64 mlServerDateTime;

    public Byte mBDay;
    public UInt32 miLoginDayCount;
    public UInt32 miLoginGold;
}
