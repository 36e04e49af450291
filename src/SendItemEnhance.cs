/*
 * Packed enhance record: a source item code, a slot byte, a hero index and 30 material code slots
 * with counts, 193 bytes.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendItemEnhance
{
    public UInt32 miSrcItemCode;
	public Byte mBSlot;
	public UInt64 mlHeroIndex;
	
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt32[] miaMatItemCodeArray = new UInt32[30];

    /// <summary>
    /// Counts are 16-bit, from 0 to 65535, in the same 30 slots as the code array.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public UInt16[] msaMatItemCountArray = new UInt16[30];
}
