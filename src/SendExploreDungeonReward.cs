using System;
using System.Runtime.InteropServices;


/// <summary>
/// Takes the reward of the hero's exploration. 9 bytes: type u8 (1 normal, 2 finished at once with
/// cubic, 3 finished at once with a ticket), hero index u64 @1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendExploreDungeonReward
{
    public Byte mBType;
    public UInt64 mlHeroIndex;

    public SendExploreDungeonReward(byte BType, ulong lHeroIndex)
    {
        this.mBType = BType;
        this.mlHeroIndex = lHeroIndex;
    }
}
