using System;
using System.Runtime.InteropServices;


/// <summary>
/// One monster row of PT_G_TCP_REFDATA: the code, then the balance values that MonsterData.SetRefData
/// copies over the table's.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefMonster
{
    public UInt32 miCode;
    public float mfATKRange;
    public float mfATKInterval;
    public float mfATKSpeed;
    public float mfMoveSpeed;
    public UInt32 miExpRate;
    public UInt32 miHPRate;
    public UInt32 miATKRate;
    public UInt32 miDEF;
    public UInt32 miCritical;
    public UInt32 miCDamage;
}
