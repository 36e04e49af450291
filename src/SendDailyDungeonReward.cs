using System;
using System.Runtime.InteropServices;


/// <summary>
/// A cleared daily dungeon. 5 bytes: dungeon code u32, option u8 @4 (0 from ResultPopupUI).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendDailyDungeonReward
{
    public UInt32 miDungeonCode;
    public Byte mBOpt;

    public SendDailyDungeonReward(uint iDungeonCode, byte BOpt)
    {
        this.miDungeonCode = iDungeonCode;
        this.mBOpt = BOpt;
    }
}
