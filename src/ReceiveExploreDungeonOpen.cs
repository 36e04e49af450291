using System;
using System.Runtime.InteropServices;


/// <summary>
/// The opened explore dungeon (the client reads and drops it). 4 bytes: dungeon code u32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveExploreDungeonOpen
{
    public UInt32 miCode;
}
