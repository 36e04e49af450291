using System;
using System.Runtime.InteropServices;


/// <summary>
/// Sends a hero exploring. 16 bytes: dungeon code u32, hero index u64 @4, ticket item code u32 @12
/// (0 when no ticket is used).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendExploreDungeonStart
{
    public UInt32 miDungeonCode;
    public UInt64 mlHeroIndex;
    public UInt32 miTicketItemCode;

    public SendExploreDungeonStart(uint iDungeonCode, ulong lHeroIndex, uint iTicketItemCode)
    {
        this.miDungeonCode = iDungeonCode;
        this.mlHeroIndex = lHeroIndex;
        this.miTicketItemCode = iTicketItemCode;
    }
}
