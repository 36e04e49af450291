using System;
using System.Runtime.InteropServices;


/// <summary>
/// Opens (pioneers) an explore dungeon. 4 bytes: dungeon code u32.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendExploreDungeonOpen
{
    public UInt32 miDungeonCode;

    public SendExploreDungeonOpen(uint iDungeonCode)
    {
        this.miDungeonCode = iDungeonCode;
    }
}
