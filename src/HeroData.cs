using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One hero: the table's base stats, the server's reference values (weapon types, skill codes)
/// and, once the hero list arrives, the user's own hero (index, exp, equipment, skill levels).
/// </summary>
public class HeroData
{
	public uint			miCode;
	public string		mName;
	public string		mPrefabName;

	// 무기 종류 ( 장비 슬롯 0 - 2 )
	public ItemType[]	meWeaponTypeList = new ItemType[3];

	public int			miHP;
	public int			miHPGrowth;				// 레벨당 HP 증가 ( 1/100 )
	public int			miSP;
	public int			miATK;
	public int			miATKGrowth;			// 레벨당 ATK 증가 ( 1/100 )
	public int			miDEF;
	public int			miCritical;
	public int			miCDamage;
	public int			miBossDamageRate;		// 보스 추가 데미지 (%)
	public int			miGoldDropUp;
	public int			miItemDropUp;
	public float		mfItemGainRange;
	public int[]		miaWeaponATKRate = new int[3];	// 무기 슬롯별 ATK (%)

	public uint[]		miaSkillCode = new uint[9];

	// 유저의 영웅 ( 영웅 리스트 )
	public bool			mbOpen = false;
	public ulong		mlHeroIndex;
	public int			miExp;
	public uint[]		miaEquipCode = new uint[6];		// 0 - 2 무기, 3 갑옷, 4 목걸이, 5 반지
	public int[]		miaSkillLevel = new int[9];

	public void SetRefData(ReceiveRefHero oReceiveRefHero)
	{
		miCode = oReceiveRefHero.miCode;

		meWeaponTypeList[0] = (ItemType)oReceiveRefHero.msWeapon01;
		meWeaponTypeList[1] = (ItemType)oReceiveRefHero.msWeapon02;
		meWeaponTypeList[2] = (ItemType)oReceiveRefHero.msWeapon03;

		for (int i = 0; i < miaSkillCode.Length; i++)
		{
			miaSkillCode[i] = oReceiveRefHero.miaSkillCode[i];
		}

		// 기본 무기 : a hero not opened yet is shown holding them (Hero.ChangeWeaponSub needs a
		// weapon in each slot); the hero list puts the user's own equipment over them.
		miaEquipCode[0] = oReceiveRefHero.miWeapon01Item;
		miaEquipCode[1] = oReceiveRefHero.miWeapon02Item;
		miaEquipCode[2] = oReceiveRefHero.miWeapon03Item;
	}

	/// <summary>
	/// A hero in the user's hero list is open.
	/// </summary>
	public void SetHeroData(ReceiveHero oReceiveHero)
	{
		mbOpen = true;
		mlHeroIndex = oReceiveHero.mlHeroIndex;
		miExp = (int)oReceiveHero.miExp;

		miaEquipCode[0] = oReceiveHero.miEquipA01;
		miaEquipCode[1] = oReceiveHero.miEquipA02;
		miaEquipCode[2] = oReceiveHero.miEquipA03;
		miaEquipCode[3] = oReceiveHero.miEquipB01;
		miaEquipCode[4] = oReceiveHero.miEquipB02;
		miaEquipCode[5] = oReceiveHero.miEquipB03;

		for (int i = 0; i < miaSkillLevel.Length; i++)
		{
			miaSkillLevel[i] = oReceiveHero.msaSkillLevel[i];
		}
	}

	/// <summary>
	/// The grades of the six slots added up and divided by six; an empty slot counts 0. Example:
	/// grades 3, 3, 2, 0, 1, 3 give 12 / 6 = 2.
	/// </summary>
	public int GetEquipItemAverageGrade()
	{
		int iTotalGrade = 0;
		for (int i = 0; i < miaEquipCode.Length; i++)
		{
			iTotalGrade += (int)(miaEquipCode[i] / 100000000);
		}

		return iTotalGrade / miaEquipCode.Length;
	}
}
