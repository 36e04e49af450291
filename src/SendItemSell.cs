/*
 * Packed sell record with 30 item code slots, 30 16-bit count slots and one option byte, 181
 * bytes.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendItemSell
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt32[] miaItemCodeArray = new UInt32[30];

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt16[] msaItemCountArray = new UInt16[30];

    /// <summary>
    /// Comes after both arrays, at byte offset 180.
    /// </summary>
    public Byte mBOpt;
}
