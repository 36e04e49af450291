using System;
using System.Runtime.InteropServices;


/// <summary>
/// Equips or releases an item on a hero. 14 bytes: type u8 (1 equip, 2 release), slot u8 @1,
/// hero index u64 @2, item code u32 @10.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendItemEquipRelease
{
    public Byte mBType;
    public Byte mBSlot;
    public UInt64 mlHeroIndex;
    public UInt32 miItemCode;

    public SendItemEquipRelease(byte BType, byte BSlot, ulong lHeroIndex, uint iItemCode)
    {
        this.mBType = BType;
        this.mBSlot = BSlot;
        this.mlHeroIndex = lHeroIndex;
        this.miItemCode = iItemCode;
    }
}
