using System;
using System.Runtime.InteropServices;


/// <summary>
/// One daily dungeon row. 30 bytes: code u32, day u8 @4, hero level i16 @5, difficulty u8 @7 (1-4),
/// entry count i16 @8, cubic u32 @10, reward item u32 @14, reward gold u32 @18, monster group u32 @22,
/// boss code u32 @26.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefDailyDungeon
{
    public UInt32 miCode;
    public Byte mBDay;
    public Int16 msLevel;
    public Byte mBDifficulty;
    public Int16 msCount;
    public UInt32 miCubic;
    public UInt32 miRewardItem;
    public UInt32 miRewardGold;
    public UInt32 miMonsterGroup;
    public UInt32 miBossCode;
}
