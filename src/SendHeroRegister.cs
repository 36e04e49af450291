using System;
using System.Runtime.InteropServices;


/// <summary>
/// Opens a hero for the user (its price is ServerValue.miHeroOpenCubic).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendHeroRegister
{
    public UInt32 miHeroCode;

    public SendHeroRegister(UInt32 HeroCode)
    {
        miHeroCode = HeroCode;
    }
}
