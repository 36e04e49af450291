using System;
using System.Runtime.InteropServices;


/// <summary>
/// One explore drop row. 23 bytes: difficulty min i16, max i16 @2, drop percent u8 @4, use item code
/// u32 @5, use item min u8 @9, max u8 @10, grade 1-6 rates i16 @11-21.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefExploreDungeonDrop
{
    public Int16 msDifficultyMin;
    public Int16 msDifficultyMax;
    public Byte mBDropPercent;
    public UInt32 miUseItemCode;
    public Byte mBUseItemMin;
    public Byte mBUseItemMax;
    public Int16 msGrade01Rate;
    public Int16 msGrade02Rate;
    public Int16 msGrade03Rate;
    public Int16 msGrade04Rate;
    public Int16 msGrade05Rate;
    public Int16 msGrade06Rate;
}
