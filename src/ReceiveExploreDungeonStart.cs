using System;
using System.Runtime.InteropServices;


/// <summary>
/// A started exploration. 6 bytes: dungeon code u32, remaining time i16 @4 (minutes).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveExploreDungeonStart
{
    public UInt32 miCode;
    public Int16 msRemainExploreTime;
}
