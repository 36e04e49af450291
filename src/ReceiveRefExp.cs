using System;
using System.Runtime.InteropServices;


/// <summary>
/// One exp row. 14 bytes: level i16, user exp u32 @2, hero exp u32 @6, level gold u32 @10.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefExp
{
    public Int16 msLevel;
    public UInt32 miUserExp;
    public UInt32 miHeroExp;
    public UInt32 miGold;
}
