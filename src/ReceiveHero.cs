/*
 * Byte-packed hero record whose fields sit back to back, giving 68 bytes: 8 + 4 + 4, six 4-byte
 * equip slots, 2 + 4 + 4, then nine 2-byte skill levels.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveHero
{
    public UInt64 mlHeroIndex;
    public UInt32 miCode;
    public UInt32 miExp;

    public UInt32 miEquipA01;
    public UInt32 miEquipA02;
    public UInt32 miEquipA03;

    public UInt32 miEquipB01;
    public UInt32 miEquipB02;
    public UInt32 miEquipB03;

    public Int16 msRemainExploreTime;
    public UInt32 miExploreDungeonCode;

    public UInt32 miExploreTicketItemCode;

    /// <summary>
    /// Keep the initializer length at SizeConst, 9, so the managed array matches the fixed slot
    /// count.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
    public Int16[] msaSkillLevel = new Int16[9];
}
