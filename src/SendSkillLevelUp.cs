using System;
using System.Runtime.InteropServices;


/// <summary>
/// PT_G_TCP_SKILL_LEVELUP: raises the skill in slot mBSkillIndex (0 - 8, HeroData.miaSkillCode
/// order) of the hero by one level; the price is SkillTable.miPriceList[level] gold.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public class SendSkillLevelUp
{
    public UInt64 mlHeroIndex;
    public Byte mBSkillIndex;

    public SendSkillLevelUp(ulong lHeroIndex, byte BSkillIndex)
    {
        this.mlHeroIndex = lHeroIndex;
        this.mBSkillIndex = BSkillIndex;
    }
}
