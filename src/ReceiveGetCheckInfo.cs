using System;
using System.Runtime.InteropServices;


/// <summary>
/// Pay server reply to GET_CHECKINFO. 8 bytes: result i32 (1 = paid and checked), cubic u32 @4 (the
/// cubic the purchase gives).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveGetCheckInfo
{
    public Int32 miRet;
    public UInt32 miCubic;
}
