using System;
using System.Runtime.InteropServices;


/// <summary>
/// One item grade row of PT_G_TCP_REFDATA: the grade (the key), then the rates that
/// ItemGradeData.SetRefData copies over the table's.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefItemGrade
{
    public Byte mBGrade;
    public UInt32 miStatRate;
    public UInt32 miEnhanceStatRate;
    public UInt32 miMaxEnhance;
    public UInt32 miEnhanceValue;
}
