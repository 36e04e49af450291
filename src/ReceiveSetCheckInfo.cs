using System;
using System.Runtime.InteropServices;


/// <summary>
/// Pay server reply to SET_CHECKINFO. 12 bytes: check key u64, check interval i32 @8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveSetCheckInfo
{
    public UInt64 mlCheckKey;
    public Int32 miCheckIntervalTime;
}
