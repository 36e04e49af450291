using System;
using System.Runtime.InteropServices;


/// <summary>
/// Server settings that follow ReceiveLogin in the login reply. 44 bytes: eleven i32 in this order.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveServerValue
{
    public Int32 miInvenBaseCount;
    public Int32 miInvenOpenCount;
    public Int32 miInvenMaxCount;
    public Int32 miInvenOpenCubic;
    public Int32 miHeroOpenCubic;
    public Int32 miEquipItemOverlap;
    public Int32 miUseItemOverlap;
    public Int32 miLeaguePresentCount;
    public Int32 miUnityAdPercent;
    public Int32 miVunglePercent;
    public Int32 miAdMobFlag;
}
