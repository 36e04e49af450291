/*
 * Packed record of a code, three 16-bit weapon values, nine skill codes and three weapon item
 * codes, 58 bytes in total.
 */
using System;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class ReceiveRefHero
{
    public UInt32 miCode;
    public Int16 msWeapon01;
    public Int16 msWeapon02;
    public Int16 msWeapon03;

    /// <summary>
    /// Nine 4-byte codes, 36 bytes; the array length must stay equal to SizeConst.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
    public UInt32[] miaSkillCode = new UInt32[9];

    public UInt32 miWeapon01Item;
    public UInt32 miWeapon02Item;
    public UInt32 miWeapon03Item;
}
