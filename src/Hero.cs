/*
 * Runs the player character: it builds combat stats from hero data, equipment options and passive
 * skills, turns button and keyboard input into movement, rolls, jumps, combos, pickups and skills,
 * and applies melee, gun and skill hits to the enemies in mEnemyList. Animation events
 * (AttackEvent, MoveEvent, SkillEventN, EffectEvent) are what actually deal damage. Each hit
 * reuses the shared mAHP parameters, and mLastComboStepData supplies the attack rate. Update runs
 * a per-frame state machine over meState, with early exits for hit-stop and death, and switches
 * between animator control and ragdoll physics through SetPhysicsMode. Init reaches
 * mWeaponSelectGObjList, mRigidbody, mCollider, mBodyPartList and mPelvisTransform through
 * ChangeWeapon and SetPhysicsMode, and in this file those are assigned by InitField, so InitField
 * is expected to run first. mHeroData and mEnemyList must be set before either one is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Hero : MonoBehaviour
{
    public bool mbInput;

    /// <summary>
    /// Copied from the option data in InitField. When true, attacks turn the hero toward the enemy
    /// found by GetEnemyDPos. It also decides whether AddGunHit passes 0 or 20 as the last
    /// GetEnemyDPos argument.
    /// </summary>
    public bool mbAutoTarget;

    /// <summary>
    /// One animator controller per weapon slot 0..2, loaded in Init from the slot's weapon type.
    /// ChangeWeaponSub assigns the active slot's controller to the Animator.
    /// </summary>
    protected RuntimeAnimatorController[] mRuntimeAnimatorControllerList = new RuntimeAnimatorController[3];
    /// <summary>
    /// Swapped in by Pickup while an enemy is carried. Any ChangeWeapon call, including
    /// ChangeWeapon(miWeapon), puts the slot controller back.
    /// </summary>
    protected RuntimeAnimatorController mPickupAnimatorController;

    /// <summary>
    /// Per-slot left-hand prefab. It may be null when the item's mLeftWeapon is "0", or the same
    /// object as the right prefab when it is "1".
    /// </summary>
    protected GameObject[] mLeftWeaponPrefabList = new GameObject[3];
    /// <summary>
    /// Per-slot right-hand prefab. ChangeWeaponSub instantiates it without a null check, so the
    /// active slot needs an equipped weapon.
    /// </summary>
    protected GameObject[] mRightWeaponPrefabList = new GameObject[3];
    /// <summary>
    /// Per-slot prefab whose EffectWave component supplies the sound clips played by
    /// PlayEffectWave.
    /// </summary>
    protected GameObject[] mEffectWavePrefabList = new GameObject[3];

    /// <summary>
    /// Live weapon instance under the "W_L" socket. It is replaced or cleared on every
    /// ChangeWeaponSub, and stays null when the slot has no left prefab.
    /// </summary>
    protected GameObject mWeaponLeftGObj;
    protected GameObject mWeaponRightGObj;

    /// <summary>
    /// Shadow instance created in InitField, placed under the pelvis on the ground in every
    /// LateUpdate, and destroyed in OnDestroy.
    /// </summary>
    protected GameObject mShadowGObj;

    /// <summary>
    /// Set once HP reaches zero or the time limit runs out. From then on Update only keeps the
    /// facing and the weapon transforms fixed.
    /// </summary>
    protected bool mbDead;

    /// <summary>
    /// True while the ragdoll bodies move the character. Change it only through SetPhysicsMode,
    /// which toggles the animator, colliders and kinematic flags together. It blocks input,
    /// incoming damage and normal movement.
    /// </summary>
    public bool mbPhysics;

    public Animator mAnimator;

    public Rigidbody mRigidbody;
    /// <summary>
    /// Every rigidbody under the hero, gathered in InitField with masses multiplied by 4.
    /// GetComponentsInChildren also returns the root's own Rigidbody, which is why
    /// SetRagdollKinematic skips mRigidbody.
    /// </summary>
    public Rigidbody[] mRigidbodyList;
    public Collider mCollider;

    /// <summary>
    /// Facing that Update writes to transform.rotation every frame outside physics mode, so direct
    /// rotation changes are overwritten. Change the facing through SetLookRotation.
    /// </summary>
    public Quaternion mLookRotation;

    /// <summary>
    /// The last transform found in InitField whose name contains "Pelvis". It stands in for the
    /// body position in physics mode and is used for ground raycasts and the shadow.
    /// </summary>
    public Transform mPelvisTransform;

    /// <summary>
    /// Ragdoll-to-animation blend state. mfRagdollEndTime is when the blend starts, mfAnimBlendTime
    /// its length (0.2 s), and miAnimBlendCount the number of frames blended so far.
    /// </summary>
    protected bool mbRagdollBlendToAnim;
    protected float mfRagdollEndTime;
    protected int miAnimBlendCount;
    protected float mfAnimBlendTime;

    protected Vector3 mRagdollHipPos;

    /// <summary>
    /// Snapshot entries for every transform under the hero, including the root. RagdollToAnim fills
    /// their stored pose, and LateUpdate blends from it.
    /// </summary>
    protected List<BodyPart> mBodyPartList = new List<BodyPart>();

    /// <summary>
    /// Seconds spent in the current physics phase. SetPhysicsMode(true) resets it, and Update
    /// compares it against the 0.5 s settle, the 5 s cap and the knockback time.
    /// </summary>
    public float mfPhysicsTime;

    /// <summary>
    /// Recovery phase of physics mode. Once mbHoldEnd is set, mfHoldTime counts up, and when it
    /// passes mfHoldMaxTime Update calls SetPhysicsMode(false).
    /// </summary>
    public bool mbHoldEnd;
    public float mfHoldTime;
    public float mfHoldMaxTime;

    /// <summary>
    /// Enemies that every hit, skill, search and count iterates. UpdateEnemyList rebuilds it in
    /// place, so it must already be non-null.
    /// </summary>
    public List<Enemy> mEnemyList;

    /// <summary>
    /// mbMoveControll records whether the on-screen stick is held. mMoveControllerCenter is that
    /// stick's screen position, computed in InitField for touch steering.
    /// </summary>
    protected bool mbMoveControll;
    protected Vector2 mMoveControllerCenter;

    /// <summary>
    /// UI objects per weapon slot, found by path in InitField: the selection highlight shown by
    /// ChangeWeapon, and the countdown label written by Update.
    /// </summary>
    protected GameObject[] mWeaponSelectGObjList;
    protected UILabel[] mWeaponTimeLabelList;

    /// <summary>
    /// Persistent hero record. It supplies base stats, growth, equip codes, the three weapon types,
    /// skill codes and levels, and it receives equip code changes.
    /// </summary>
    public HeroData mHeroData;

    /// <summary>
    /// Each stat property runs through GameManager.Shuffle on set and GameManager.Unshuffle on get,
    /// so the private field holds only the converted form. Read and write through the property.
    /// Compound forms such as miHP += x do a full get and then a set.
    /// </summary>
    public int miLevel { get { return GameManager.Unshuffle(_miLevel); } set { _miLevel = GameManager.Shuffle(value); } }
    private int _miLevel;

    public int miHP { get { return GameManager.Unshuffle(_miHP); } set { _miHP = GameManager.Shuffle(value); } }
    private int _miHP;
    public int miMaxHP { get { return GameManager.Unshuffle(_miMaxHP); } set { _miMaxHP = GameManager.Shuffle(value); } }
    private int _miMaxHP;
    public int miSP { get { return GameManager.Unshuffle(_miSP); } set { _miSP = GameManager.Shuffle(value); } }
    private int _miSP;
    public int miMaxSP { get { return GameManager.Unshuffle(_miMaxSP); } set { _miMaxSP = GameManager.Shuffle(value); } }
    private int _miMaxSP;
    public int miATK { get { return GameManager.Unshuffle(_miATK); } set { _miATK = GameManager.Shuffle(value); } }
    private int _miATK;
    public int miDEF { get { return GameManager.Unshuffle(_miDEF); } set { _miDEF = GameManager.Shuffle(value); } }
    private int _miDEF;
    public int miCritical { get { return GameManager.Unshuffle(_miCritical); } set { _miCritical = GameManager.Shuffle(value); } }
    private int _miCritical;
    public int miCDamage { get { return GameManager.Unshuffle(_miCDamage); } set { _miCDamage = GameManager.Shuffle(value); } }
    private int _miCDamage;
    /// <summary>
    /// Computed in CalcStatus as 3 plus the passive MoveSpeed share of 3.
    /// </summary>
    public float mfMoveSpeed;
    /// <summary>
    /// Float range stored through ShuffleF/UnshuffleF. Init sets it from hero data and triples it
    /// when the magnet instant item is equipped.
    /// </summary>
    public float mfItemGainRange { get { return GameManager.UnshuffleF(_miItemGainRange); } set { _miItemGainRange = GameManager.ShuffleF(value); } }
    private int _miItemGainRange;
    /// <summary>
    /// Whole-number option totals, summed by CalcStatus from the equipped items' option entries.
    /// Most are percentages applied where they are used, for example miOptATKUp in the ATK
    /// calculation and miOptDamageDown in Damage.
    /// </summary>
    public int miOptATKUp = 0;
    public int miOptDamageDown = 0;
    public int miOptCriticalUp = 0;
    public int miOptCDamageUp = 0;
    public int miOptRecoveryHP = 0;
    public int miOptRecoverySP = 0;
    /// <summary>
    /// Timed bonuses. ApplyOccurItemOption zeroes them every frame and then re-sums them from
    /// option entries whose apply time is still running.
    /// </summary>
    public int miOptOccurATKUp = 0;
    public int miOptOccurCriticalUp = 0;
    public int miOptOccurCDamageUp = 0;
    public int miOptItemDropUp = 0;
    public int miOptGainExpUp = 0;
    public int miOptGoldDropUp = 0;

    /// <summary>
    /// Flat SP amounts taken from passive skills of the matching recovery type. Damage adds
    /// miOptDamageRecoverySP on every hit taken.
    /// </summary>
    public int miOptAttackRecoverySP = 0;
    public int miOptDamageRecoverySP = 0;

    public int miHitCount = 0;

    /// <summary>
    /// Option entries of the equipment currently in force. CalcStatus builds it from every slot;
    /// ChangeWeapon rebuilds it from the active weapon plus slots 3 and above. The Occur entries
    /// also carry their own cooldown and timers.
    /// </summary>
    public List<ItemOptionData> mEquipItemOptionDataList = new List<ItemOptionData>();

    public State meState;

    /// <summary>
    /// Active weapon slot, 0..2. It indexes the per-slot prefab, controller, skill and UI arrays
    /// and mHeroData.meWeaponTypeList.
    /// </summary>
    public int miWeapon;
    /// <summary>
    /// Remaining use time per weapon slot. In timed modes Update drains the active slot and refills
    /// the others up to HP.MAX_WEAPON_TIME.
    /// </summary>
    protected float mfWeaponTime01 { get { return GameManager.UnshuffleF(_miWeaponTime01); } set { _miWeaponTime01 = GameManager.ShuffleF(value); } }
    private int _miWeaponTime01;
    protected float mfWeaponTime02 { get { return GameManager.UnshuffleF(_miWeaponTime02); } set { _miWeaponTime02 = GameManager.ShuffleF(value); } }
    private int _miWeaponTime02;
    protected float mfWeaponTime03 { get { return GameManager.UnshuffleF(_miWeaponTime03); } set { _miWeaponTime03 = GameManager.ShuffleF(value); } }
    private int _miWeaponTime03;

    /// <summary>
    /// Radius for auto-facing an enemy before an attack. ChangeWeaponSub sets it per slot: 1.2, 1.5
    /// or 5.
    /// </summary>
    protected float mfEnemyDetectRange;

    /// <summary>
    /// mDashVector is a velocity in units per second. mfDashLength is the distance left to travel,
    /// and MoveDashVector spends it.
    /// </summary>
    protected Vector3 mDashVector;
    protected float mfDashLength;

    /// <summary>
    /// Time of the last Roll. Dash only triggers within 0.2 s of it.
    /// </summary>
    protected float mfRollStartTime;

    /// <summary>
    /// Combos available for the active weapon, and the index of the next step to match in each
    /// ComboData's step array.
    /// </summary>
    protected List<ComboData> mComboDataList;
    protected int miComboStep;
    /// <summary>
    /// Six slots: 0..2 hold weapons matching meWeaponTypeList in the same order, 3 armor, 4
    /// necklace, 5 ring. mHeroData.miaEquipCode mirrors it by index.
    /// </summary>
    public Item[] mEquipItemList = new Item[6];

    /// <summary>
    /// mNextComboStepData is queued by AddAttack and fired by Update. mLastComboStepData is the
    /// step most recently started. Its miATKRate scales hits, and its mbFinalStep drives
    /// SetFinalEffect.
    /// </summary>
    protected ComboStepData mNextComboStepData;
    protected ComboStepData mLastComboStepData;

    /// <summary>
    /// When set by PlayAutoCombo, AttackEvent advances and triggers the following steps itself.
    /// </summary>
    protected ComboData mAutoComboData;

    /// <summary>
    /// Record of the current combo: one "A" or "B" per step, plus "F" when a final effect fires.
    /// </summary>
    public string mComboString;

    /// <summary>
    /// mbNextAttack opens when an AttackEvent has a negative intParameter. mNextAttackStr holds the
    /// queued animator trigger ("None" when empty), and mNextAttackButtonStr the queued button
    /// letter.
    /// </summary>
    protected bool mbNextAttack;
    protected string mNextAttackStr;
    protected string mNextAttackButtonStr;
    protected string mLastAttackStr;
    protected float mfLastAttackTime;

    /// <summary>
    /// Air-attack hover. AddHit and AddGunHit set the rigidbody kinematic for 0.2 s, and the Jump
    /// branch of Update counts this down.
    /// </summary>
    protected bool mbJumpAttack;
    protected float mfJumpAttackHoldTime;

    /// <summary>
    /// Dive state for the "JAttack4" attack: a velocity vector, a 1.5 s timeout, and the landing
    /// height found by raycast.
    /// </summary>
    protected Vector3 mJumpDownVector;
    protected float mfJumpDownTime;
    protected float mfJumpDownGroundY;

    /// <summary>
    /// True while A is held with a pistol or rifle. Update then plays "moveattack" and moves at
    /// half speed without turning.
    /// </summary>
    protected bool mbMoveAttack;

    /// <summary>
    /// Stun countdown. Update returns to Normal and clears the "Stun" animator float when it
    /// reaches zero.
    /// </summary>
    protected float mfStunTime;

    /// <summary>
    /// Physics time after which a knockback ends without a hold. Zero means no knockback is
    /// running.
    /// </summary>
    protected float mfKnockBackTime;

    /// <summary>
    /// Damage-over-time state. The remaining duration and tick interval are counted down in Update,
    /// which applies miDOTDamage at every tick.
    /// </summary>
    protected float mfDOTTime;
    protected float mfDOTInterval;
    protected float mfDOTIntervalTime;
    protected int miDOTDamage;

    /// <summary>
    /// Slow countdown and factor. While it runs, Update sets the animator speed and scales movement
    /// by mfSlowScale.
    /// </summary>
    protected float mfSlowTime;
    protected float mfSlowScale;

    /// <summary>
    /// One shared hit description. AttackEvent and the dive landing overwrite its fields before
    /// each AddHit or AddGunHit, so any field not set for a hit keeps the previous hit's value.
    /// </summary>
    protected AddHitParam mAHP = new AddHitParam();

    protected float mfItemGainTime;

    /// <summary>
    /// True between StopEnemy and PlayEnemy. It blocks input and incoming damage, pauses the time
    /// limit and stops movement handling.
    /// </summary>
    public bool mbPlaySkill;
    /// <summary>
    /// Skill 3 drives the hero forward while its timer runs. Skill 5 spins the captured enemies for
    /// 2 s and damages them every 0.2 s. miRBIndexList runs parallel to mSkill5EnemyList and holds
    /// each enemy's randomly chosen rigidbody index.
    /// </summary>
    protected float mfSkill3Time;
    protected float mfSkill5Time;
    protected float mfSkill5DamageTime;
    protected int[] miRBIndexList;
    private List<Enemy> mSkill5EnemyList = new List<Enemy>();

    /// <summary>
    /// Active skill per weapon slot, looked up in Init from the first three skill codes.
    /// GetCurActiveSkillATKRate reads the entry for miWeapon.
    /// </summary>
    protected SkillData[] maActiveSkillData;

    /// <summary>
    /// Enemy carried above the head, or null. mbPressAButton and mfPressAButtonTime time an
    /// A-button hold.
    /// </summary>
    protected Enemy mPickupEnemy;
    protected bool mbPressAButton;
    protected float mfPressAButtonTime;

    /// <summary>
    /// Jump request from the D button. Update performs it only in idle or run, or inside an open
    /// attack window.
    /// </summary>
    protected bool mbJumpPressed;

    /// <summary>
    /// Hit-stop: while the time is positive, Update pins the hero at mStopPos and skips everything
    /// else.
    /// </summary>
    protected float mfStopMotionTime;
    protected Vector3 mStopPos;

    /// <summary>
    /// Selects which equipment total GetEquipStatus sums.
    /// </summary>
    protected enum EquipStatus
    {
        HP = 1,
        ATK = 2,
        DEF = 3
    };

    /// <summary>
    /// Selects which passive-skill value GetPassiveSkillStatus returns. The three RecoverySP
    /// entries are flat amounts; the rest are percentages.
    /// </summary>
    protected enum SkillStatus
    {
        HP = 1,
        ATK = 2,
        DEF = 3,
        Critical = 4,
        CDamage = 5,
        MoveSpeed = 6,
        TimeRecoverySP = 7,
        AttackRecoverySP = 8,
        DamageRecoverySP = 9
    };

    /// <summary>
    /// Turns the hero to face a direction on the ground plane. The vertical part is dropped, and a
    /// zero vector leaves both mLookRotation and the transform unchanged.
    /// </summary>
    public void SetLookRotation(Vector3 DPos)
    {
        if (DPos.magnitude > 0)
        {
            DPos.y = 0;
            mLookRotation = Quaternion.LookRotation(DPos);
            transform.rotation = mLookRotation;
        }
    }

    /// <summary>
    /// Adds a signed amount and clamps HP to 0..miMaxHP. For example, HP 95 of 100 plus 10 gives
    /// 105, which clamps to 100.
    /// </summary>
    public void AddHP(int iHP)
    {
        miHP += iHP;
        if (miHP < 0)
            miHP = 0;

        if (miHP > miMaxHP)
            miHP = miMaxHP;
    }

    /// <summary>
    /// Adds a signed amount and clamps SP to 0..miMaxSP. Gun variant 2 hits pass -2 here.
    /// </summary>
    public void AddSP(int iSP)
    {
        miSP += iSP;
        if (miSP < 0)
            miSP = 0;

        if (miSP > miMaxSP)
            miSP = miMaxSP;
    }

    /// <summary>
    /// Field experience for a kill. The integer math truncates at each division. For example, a
    /// level 5 enemy with an exp rate of 150 gives (10 + 8) × 150 / 100 = 27, and miOptGainExpUp 20
    /// turns that into 27 × 120 / 100 = 32.
    /// </summary>
    public void AddFieldExp(Enemy oEnemy)
    {
        int iAddExp = (10 + (oEnemy.miLevel - 1) * 2) * oEnemy.mMonsterData.miExpRate / 100;
        iAddExp = iAddExp * (100 + miOptGainExpUp) / 100;
        GameManager.Instance.miFieldExp += iAddExp;
    }

    /// <summary>
    /// Score equals wave level × kills × (1 + combo / 10), with integer division. For example, wave
    /// level 3, 2 kills and combo 25 give 3 × 2 × 3 = 18.
    /// </summary>
    public void AddScore(int iKillCount)
    {
        GameManager.Instance.miFieldScore += GameManager.Instance.miWaveEnemyLevel * iKillCount * (1 + (GameManager.Instance.miCombo / 10));
    }

    /// <summary>
    /// Bonus score for leftover time. The remaining time limit is truncated to whole seconds, then
    /// multiplied by the wave enemy level.
    /// </summary>
    public void AddRestTimeScore()
    {
        GameManager.Instance.miFieldScore += GameManager.Instance.miWaveEnemyLevel * (int)GameManager.Instance.mfTimeLimit;
    }

    /// <summary>
    /// Maps slot 0..2 to the three weapon time properties. Any other index is ignored here, and
    /// GetWeaponTime returns 0 for it.
    /// </summary>
    public void SetWeaponTime(int iIndex, float fValue)
    {
        if (iIndex == 0)
        {
            mfWeaponTime01 = fValue;
        }
        else if (iIndex == 1)
        {
            mfWeaponTime02 = fValue;
        }
        else if (iIndex == 2)
        {
            mfWeaponTime03 = fValue;
        }
    }

    public float GetWeaponTime(int iIndex)
    {
        if (iIndex == 0)
        {
            return mfWeaponTime01;
        }
        else if (iIndex == 1)
        {
            return mfWeaponTime02;
        }
        else if (iIndex == 2)
        {
            return mfWeaponTime03;
        }

        return 0f;
    }

    /// <summary>
    /// Adds to one slot's weapon time without clamping. Update clamps the result to
    /// 0..HP.MAX_WEAPON_TIME afterwards.
    /// </summary>
    public void AddWeaponTime(int iIndex, float fValue)
    {
        if (iIndex == 0)
        {
            mfWeaponTime01 += fValue;
        }
        else if (iIndex == 1)
        {
            mfWeaponTime02 += fValue;
        }
        else if (iIndex == 2)
        {
            mfWeaponTime03 += fValue;
        }
    }

    /// <summary>
    /// Sums one stat over all six equip slots. HP and DEF count every equipped item. ATK counts
    /// only items whose type equals the weapon type of slot iWeapon, so armor and the other two
    /// weapons add no ATK.
    /// </summary>
    protected int GetEquipStatus(EquipStatus eEquipStatus, int iWeapon)
    {
        int i;
        int iValue = 0;

        for (i = 0; i < mEquipItemList.Length; i++)
        {
            Item oItem = mEquipItemList[i];
            if (oItem != null)
            {
                if (eEquipStatus == EquipStatus.HP)
                {
                    iValue += oItem.GetHP(0);
                }
                else if (eEquipStatus == EquipStatus.ATK)
                {
                    if (oItem.mItemData.meItemType == mHeroData.meWeaponTypeList[iWeapon])
                        iValue += oItem.GetATK(0);
                }
                else if (eEquipStatus == EquipStatus.DEF)
                {
                    iValue += oItem.GetDEF(0);
                }
            }
        }

        return iValue;
    }

    /// <summary>
    /// Rebuilds the option list from the equipment. iWeapon 0..2 includes only that weapon slot, -1
    /// includes all three, and slots 3 and above are always included. Entries are whatever
    /// Item.AddItemOptionDataList appends, so their timers start fresh on each rebuild.
    /// </summary>
    protected void MakeEquipItemOptionDataList(int iWeapon)
    {
        mEquipItemOptionDataList.Clear();

        Item oItem;

        if (iWeapon == 0 || iWeapon == -1)
        {
            oItem = mEquipItemList[0];
            if (oItem != null)
            {
                oItem.AddItemOptionDataList(mEquipItemOptionDataList);
            }
        }

        if (iWeapon == 1 || iWeapon == -1)
        {
            oItem = mEquipItemList[1];
            if (oItem != null)
            {
                oItem.AddItemOptionDataList(mEquipItemOptionDataList);
            }
        }

        if (iWeapon == 2 || iWeapon == -1)
        {
            oItem = mEquipItemList[2];
            if (oItem != null)
            {
                oItem.AddItemOptionDataList(mEquipItemOptionDataList);
            }
        }

        for (int i = 3; i < mEquipItemList.Length; i++)
        {
            oItem = mEquipItemList[i];
            if (oItem != null)
            {
                oItem.AddItemOptionDataList(mEquipItemOptionDataList);
            }
        }
    }

    /// <summary>
    /// Sums miValue1 and miValue2 over every option entry of the given type. Both totals stay 0
    /// when none match.
    /// </summary>
    protected void GetAddItemOptionValue(ItemOptionType eItemOptionType, out int iValue1, out int iValue2)
    {
        iValue1 = 0;
        iValue2 = 0;

        foreach (ItemOptionData oItemOptionData in mEquipItemOptionDataList)
        {
            if (oItemOptionData.meType == eItemOptionType)
            {
                iValue1 += oItemOptionData.miValue1;
                iValue2 += oItemOptionData.miValue2;
            }
        }
    }

    /// <summary>
    /// Rolls the chance-based options of one type after a trigger such as a hit on oEnemy. Entries
    /// still cooling down are skipped. Each remaining entry fires when Random.Range(0, 100) is
    /// below miValue1, so 30 means a 30% chance. Firing starts an apply time of miValue2 seconds
    /// and a cooldown of miCoolTime.
    /// </summary>
    public void OccurItemOption(ItemOptionType eItemOptionType, Enemy oEnemy)
    {
        foreach (ItemOptionData oItemOptionData in mEquipItemOptionDataList)
        {
            if (oItemOptionData.meType == eItemOptionType)
            {
                if (oItemOptionData.mfCoolTime > 0f)
                {
                    continue;
                }

                if (eItemOptionType == ItemOptionType.OccurDamageOverTime)
                {
                    int iValue = Random.Range(0, 100);
                    if (iValue < oItemOptionData.miValue1)
                    {
                        oItemOptionData.mfApplyTime = oItemOptionData.miValue2;
                        oItemOptionData.mfIntervalTime = 1f;

                        // Per-tick damage for the damage-over-time option. With one tick per
                        // second over miValue2 seconds, the total is 3 × ATK scaled by the enemy's
                        // defense. For example, ATK 200, enemy DEF 50 and 4 s give 60000 / 150 =
                        // 400, so 100 per tick.
                        oItemOptionData.miDamage = 3 * miATK * 100 / (100 + oEnemy.miDEF) / oItemOptionData.miValue2;
                        
                        oItemOptionData.mfCoolTime = oItemOptionData.miCoolTime;
                        oItemOptionData.mEnemy = oEnemy;
                    }
                }

                if (eItemOptionType == ItemOptionType.OccurATKUp ||
                    eItemOptionType == ItemOptionType.OccurCriticalUp ||
                    eItemOptionType == ItemOptionType.OccurCDamageUp)
                {
                    int iValue = Random.Range(0, 100);
                    if (iValue < oItemOptionData.miValue1)
                    {
                        oItemOptionData.mfApplyTime = oItemOptionData.miValue2;
                        oItemOptionData.mfCoolTime = oItemOptionData.miCoolTime;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called once per Update to age every option entry by Time.smoothDeltaTime. Cooldowns and
    /// apply times floor at 0. The Occur bonuses are zeroed first and then re-summed from entries
    /// still applying, so each bonus lasts exactly as long as its apply time.
    /// </summary>
    public void ApplyOccurItemOption()
    {
        miOptOccurATKUp = 0;
        miOptOccurCriticalUp = 0;
        miOptOccurCDamageUp = 0;

        foreach (ItemOptionData oItemOptionData in mEquipItemOptionDataList)
        {
            oItemOptionData.mfCoolTime -= Time.smoothDeltaTime;
            if (oItemOptionData.mfCoolTime < 0)
            {
                oItemOptionData.mfCoolTime = 0;
            }

            if (oItemOptionData.meType == ItemOptionType.OccurDamageOverTime)
            {
                oItemOptionData.mfApplyTime -= Time.smoothDeltaTime;

                if (oItemOptionData.mfApplyTime > 0)
                {
                    // Ticks once per second on the enemy recorded when the option fired. Each tick
                    // goes through Enemy.DamageDirect at scale 0.7.
                    if (oItemOptionData.mEnemy != null)
                    {
                        oItemOptionData.mfIntervalTime -= Time.smoothDeltaTime;
                        if (oItemOptionData.mfIntervalTime <= 0)
                        {
                            oItemOptionData.mfIntervalTime = 1f;
                            oItemOptionData.mEnemy.DamageDirect(oItemOptionData.miDamage, 0.7f);
                        }
                    }
                }
                else
                {
                    oItemOptionData.mfApplyTime = 0;
                }
            }

            if (oItemOptionData.meType == ItemOptionType.OccurATKUp)
            {
                oItemOptionData.mfApplyTime -= Time.smoothDeltaTime;

                if (oItemOptionData.mfApplyTime > 0)
                {
                    miOptOccurATKUp += oItemOptionData.miValue3;
                }
                else
                {
                    oItemOptionData.mfApplyTime = 0;
                }
            }

            if (oItemOptionData.meType == ItemOptionType.OccurCriticalUp)
            {
                oItemOptionData.mfApplyTime -= Time.smoothDeltaTime;

                if (oItemOptionData.mfApplyTime > 0)
                {
                    miOptOccurCriticalUp += oItemOptionData.miValue3;
                }
                else
                {
                    oItemOptionData.mfApplyTime = 0;
                }
            }

            if (oItemOptionData.meType == ItemOptionType.OccurCDamageUp)
            {
                oItemOptionData.mfApplyTime -= Time.smoothDeltaTime;

                if (oItemOptionData.mfApplyTime > 0)
                {
                    miOptOccurCDamageUp += oItemOptionData.miValue3;
                }
                else
                {
                    oItemOptionData.mfApplyTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Active skill attack rate for the current weapon slot: base ATK plus one growth step,
    /// truncated to int.
    /// </summary>
    protected int GetCurActiveSkillATKRate()
    {
        return (int)(maActiveSkillData[miWeapon].mfATK + maActiveSkillData[miWeapon].mfATKGrowth);
    }

    /// <summary>
    /// Sums one passive value over all of the hero's skills. A skill applies when its msType is 100
    /// or equals the numeric weapon type of slot iWeapon. Each skill adds base + growth × skill
    /// level. Skills missing from the table are skipped.
    /// </summary>
    protected float GetPassiveSkillStatus(SkillStatus eSkillStatus, int iWeapon)
    {
        float value = 0f;

        for (int j = 0; j < mHeroData.miaSkillCode.Length; j++)
        {
            SkillData oSkillData = GameManager.Instance.mSkillTable.Get(mHeroData.miaSkillCode[j]);
            int iSkillLevel = mHeroData.miaSkillLevel[j];

            int iWeaponType = (int)mHeroData.meWeaponTypeList[iWeapon];

            if (oSkillData != null)
            {
                if (oSkillData.msType == 100 || oSkillData.msType == iWeaponType)
                {
                    if (eSkillStatus == SkillStatus.HP)
                    {
                        value += oSkillData.mfHP + (oSkillData.mfHPGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.ATK)
                    {
                        value += oSkillData.mfATK + (oSkillData.mfATKGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.DEF)
                    {
                        value += oSkillData.mfDEF + (oSkillData.mfDEFGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.Critical)
                    {
                        value += oSkillData.mfCritical + (oSkillData.mfCriticalGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.CDamage)
                    {
                        value += oSkillData.mfCDamage + (oSkillData.mfCDamageGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.MoveSpeed)
                    {
                        value += oSkillData.mfMoveSpeed + (oSkillData.mfMoveSpeedGrowth * iSkillLevel);
                    }
                    else if (eSkillStatus == SkillStatus.TimeRecoverySP)
                    {
                        if (oSkillData.meRecoverySPType == SkillData.RecoverySPType.Time)
                        {
                            value += oSkillData.mfRecoverySP + (oSkillData.mfRecoverySPGrowth * iSkillLevel);
                        }
                    }
                    else if (eSkillStatus == SkillStatus.AttackRecoverySP)
                    {
                        if (oSkillData.meRecoverySPType == SkillData.RecoverySPType.Attack)
                        {
                            value += oSkillData.mfRecoverySP + (oSkillData.mfRecoverySPGrowth * iSkillLevel);
                        }
                    }
                    else if (eSkillStatus == SkillStatus.DamageRecoverySP)
                    {
                        if (oSkillData.meRecoverySPType == SkillData.RecoverySPType.Damge)
                        {
                            value += oSkillData.mfRecoverySP + (oSkillData.mfRecoverySPGrowth * iSkillLevel);
                        }
                    }
                }
            }
        }

        // Recovery totals are flat SP amounts and are returned unscaled. Every other status is a
        // percentage and is returned as a fraction, so base 5, growth 1 at level 3 gives 8,
        // returned as 0.08.
        if (eSkillStatus == SkillStatus.TimeRecoverySP ||
            eSkillStatus == SkillStatus.AttackRecoverySP ||
            eSkillStatus == SkillStatus.DamageRecoverySP)
        {
            return value;
        }

        return value / 100f;
    }

    //무기종류별 ATK 다름
    public void CalcATKStatus(int iWeapon)
    {
        //기본ATK + 무기ATK + 레벨(ItemLevel) * 무기ATKGrowth '%'
        miATK = mHeroData.miATK +
                GetEquipStatus(EquipStatus.ATK, iWeapon) +
                (((miLevel - 1) * mHeroData.miATKGrowth) / 100);
        //패시브 베류 공격력(%)
        miATK += (int)(GetPassiveSkillStatus(SkillStatus.ATK, iWeapon) * miATK);
        //장비옵션 효과 공격력 증가
        miATK += miATK * miOptATKUp / 100;
        //무기종류에 따른 ATK %
        miATK += miATK * mHeroData.miaWeaponATKRate[iWeapon] / 100;
    }

    /// <summary>
    /// Recomputes every stat from scratch and refills HP and SP. The order matters. Option totals
    /// come first because the ATK calculation reads miOptATKUp. The level comes next because HP, SP
    /// and ATK growth use it. Passive percentages are applied last, on top of the equipment-based
    /// values.
    /// </summary>
    public void CalcStatus()
    {
        //장비 옵션 리스트 생성
        MakeEquipItemOptionDataList(-1);

        int iValue;
        //장비 옵션 증가  적용
        GetAddItemOptionValue(ItemOptionType.ATKUp, out miOptATKUp, out iValue);
        GetAddItemOptionValue(ItemOptionType.DamageDown, out miOptDamageDown, out iValue);
        GetAddItemOptionValue(ItemOptionType.CritcalUp, out miOptCriticalUp, out iValue);
        GetAddItemOptionValue(ItemOptionType.CDamageUp, out miOptCDamageUp, out iValue);
        GetAddItemOptionValue(ItemOptionType.RecoveryHP, out miOptRecoveryHP, out iValue);
        GetAddItemOptionValue(ItemOptionType.RecoverySP, out miOptRecoverySP, out iValue);
        GetAddItemOptionValue(ItemOptionType.DropItemUp, out miOptItemDropUp, out iValue);
        GetAddItemOptionValue(ItemOptionType.GainExpUp, out miOptGainExpUp, out iValue);
        // miOptRecoveryHP and miOptRecoverySP are spent by Recovery every 5 s. DropItemUp and
        // DropGoldUp receive the hero's own bonuses further down.
        GetAddItemOptionValue(ItemOptionType.DropGoldUp, out miOptGoldDropUp, out iValue);
        //기본레벨, 장비, 레벨(ItemLevel) * HPGrowth '%'
        miLevel = GameManager.Instance.mExpTable.GetHeroLevel(mHeroData.miExp);
        // Growth is stored in hundredths per level. For example, HP 500, equipment 100, level 11
        // and growth 300 give 500 + 100 + 10 × 300 / 100 = 630.
        miMaxHP = mHeroData.miHP + GetEquipStatus(EquipStatus.HP, 0) + (((miLevel - 1) * mHeroData.miHPGrowth) / 100);
        // Max SP grows by 1 for every 8 levels, so level 17 adds 2.
        miMaxSP = mHeroData.miSP + ((miLevel - 1) / 8);
        miSP = miMaxSP;

        // CalcATKStatus adds base ATK, matching weapon ATK and level growth, then adds the passive
        // percentage, the miOptATKUp percentage and the slot's weapon rate in turn, each on the
        // running total. For example: 100 + 50 + 20 = 170; passive 0.1 gives 187; optATKUp 10
        // gives 205; rate 20 gives 246.
        CalcATKStatus(miWeapon);

        miDEF = mHeroData.miDEF + GetEquipStatus(EquipStatus.DEF, 0);
        miCritical = mHeroData.miCritical;
        // Critical rises by the option percentage, truncated. For example, 10 with a 25% option
        // gives 12.
        miCritical = miCritical + miCritical * miOptCriticalUp / 100;
        miCDamage = mHeroData.miCDamage;
        miCDamage = miCDamage + miOptCDamageUp;

		mfMoveSpeed = 3f;

        //패시브 
        miMaxHP += (int)(GetPassiveSkillStatus(SkillStatus.HP, miWeapon) * miMaxHP);
        miHP = miMaxHP;
        miDEF += (int)(GetPassiveSkillStatus(SkillStatus.DEF, miWeapon) * miDEF);
        miCritical += (int)(GetPassiveSkillStatus(SkillStatus.Critical, miWeapon) * miCritical);
        miCDamage += (int)(GetPassiveSkillStatus(SkillStatus.CDamage, miWeapon) * miCDamage);
        mfMoveSpeed += GetPassiveSkillStatus(SkillStatus.MoveSpeed, miWeapon) * mfMoveSpeed;
        // Added to the option value, so Recovery restores both item and passive SP.
        miOptRecoverySP += (int)GetPassiveSkillStatus(SkillStatus.TimeRecoverySP, miWeapon);
        miOptItemDropUp += mHeroData.miItemDropUp;
        miOptGoldDropUp += mHeroData.miGoldDropUp;

        // Assigned rather than added. Damage adds miOptDamageRecoverySP on every hit taken.
        miOptAttackRecoverySP = (int)GetPassiveSkillStatus(SkillStatus.AttackRecoverySP, miWeapon);
        miOptDamageRecoverySP = (int)GetPassiveSkillStatus(SkillStatus.DamageRecoverySP, miWeapon);
    }
    
    /// <summary>
    /// Finds the equipped item for an item type. The three weapon types are checked first, then
    /// armor, necklace and ring. Any other type returns null.
    /// </summary>
    public Item GetEquipItem(ItemType eItemType)
    {
        Item oItem = null;

        if (eItemType == mHeroData.meWeaponTypeList[0])
        {
            oItem = mEquipItemList[0];
        }
        else if (eItemType == mHeroData.meWeaponTypeList[1])
        {
            oItem = mEquipItemList[1];
        }
        else if (eItemType == mHeroData.meWeaponTypeList[2])
        {
            oItem = mEquipItemList[2];
        }
        else if (eItemType == ItemType.Armor)
        {
            oItem = mEquipItemList[3];
        }
        else if (eItemType == ItemType.Nacklace)
        {
            oItem = mEquipItemList[4];
        }
        else if (eItemType == ItemType.Ring)
        {
            oItem = mEquipItemList[5];
        }

        return oItem;
    }

    /// <summary>
    /// Same mapping as GetEquipItem, but returns a 1-based slot number, with 0 meaning no slot.
    /// </summary>
    public int GetEquipItemIndex(ItemType eItemType)
    {
        int iIndex = 0;

        if (eItemType == mHeroData.meWeaponTypeList[0])
        {
            iIndex = 1;
        }
        else if (eItemType == mHeroData.meWeaponTypeList[1])
        {
            iIndex = 2;
        }
        else if (eItemType == mHeroData.meWeaponTypeList[2])
        {
            iIndex = 3;
        }
        else if (eItemType == ItemType.Armor)
        {
            iIndex = 4;
        }
        else if (eItemType == ItemType.Nacklace)
        {
            iIndex = 5;
        }
        else if (eItemType == ItemType.Ring)
        {
            iIndex = 6;
        }

        return iIndex;
    }

    /// <summary>
    /// Puts an item into the slot for its type and returns the item it replaced, which may be null.
    /// The old item's mbEquip flag is left to the caller. An unmatched type changes nothing and
    /// returns null. Weapon slots also reload their prefabs, but the live weapon object is rebuilt
    /// only by a later ChangeWeaponSub.
    /// </summary>
    public Item EquipItem(Item oItem)
    {
        int i = -1;
        Item oOldItem = null;
        
        if (oItem.mItemData.meItemType == mHeroData.meWeaponTypeList[0])
        {
            i = 0;
        }
        else if (oItem.mItemData.meItemType == mHeroData.meWeaponTypeList[1])
        {
            i = 1;
        }
        else if (oItem.mItemData.meItemType == mHeroData.meWeaponTypeList[2])
        {
            i = 2;
        }
        else if (oItem.mItemData.meItemType == ItemType.Armor)
        {
            i = 3;
        }
        else if (oItem.mItemData.meItemType == ItemType.Nacklace)
        {
            i = 4;
        }
        else if (oItem.mItemData.meItemType == ItemType.Ring)
        {
            i = 5;
        }

        if (i != -1)
        {
            oItem.mbEquip = true;
            oOldItem = mEquipItemList[i];
            mEquipItemList[i] = oItem;
            mHeroData.miaEquipCode[i] = oItem.miCode;

            if (i < 3)
            {                
                mRightWeaponPrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Weapon/" + oItem.mItemData.mIconRightWeapon);
                // mLeftWeapon works as a switch: "1" reuses the right-hand prefab, "0" means no
                // left-hand weapon, and any other text is loaded as a prefab name.
                if (oItem.mItemData.mLeftWeapon == "1")
                {
                    mLeftWeaponPrefabList[i] = mRightWeaponPrefabList[i];
                }
                else if (oItem.mItemData.mLeftWeapon == "0")
                {
                    mLeftWeaponPrefabList[i] = null;
                }
                else
                {
                    mLeftWeaponPrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Weapon/" + oItem.mItemData.mLeftWeapon);
                }
            }
        }

        return oOldItem;
    }

    /// <summary>
    /// Builds a level 1 item from a stored code and places it in a slot by index. Code 0 leaves the
    /// slot as it is. No prefabs are loaded here; Init loads them afterwards.
    /// </summary>
    public void EquipItem(int iIndex, uint iCode)
    {
        if (iCode > 0)
        {
            Item item = new Item();
            item.SetItemData(iCode, 1);

            item.mbEquip = true;
            mEquipItemList[iIndex] = item;
            mHeroData.miaEquipCode[iIndex] = iCode;
        }
    }

    /// <summary>
    /// Unequips by reference. Every slot holding this exact item is cleared, along with its equip
    /// code.
    /// </summary>
    public void ReleaseItem(Item oItem)
    {
        for (int i = 0; i < mEquipItemList.Length; i++)
        {
            if (mEquipItemList[i] == oItem)
            {
                oItem.mbEquip = false;
                mEquipItemList[i] = null;
                mHeroData.miaEquipCode[i] = 0;
            }
        }
    }

    //위치
    public Vector3 GetPos()
    {
        // In physics mode the ragdoll moves away from the root, so the pelvis stands in for the
        // hero's position.
        Vector3 Pos;
        if (mbPhysics == true)
        {
            Pos = mPelvisTransform.position;
        }
        else
        {
            Pos = transform.position;
        }

        return Pos;
    }

    /// <summary>
    /// Counts live enemies, leaving map objects out.
    /// </summary>
    public int GetEnemyCount()
    {
        int iCount = 0;
        foreach (Enemy oEnemy in mEnemyList)
        {
            if (oEnemy.mMonsterData.meType != MonsterData.Type.MapObject)
            {
                iCount++;
            }
        }

        return iCount;
    }

    //갯수얻은 맵오브젝트
    public int GetMapObjectCount(MapObjectType eMapObjectType)
    {
        // Counts map objects. An attack type of None counts as a breakable box, and Bomb as a
        // bomb.
        int iCount = 0;
        foreach (Enemy oEnemy in mEnemyList)
        {
            if (oEnemy.mMonsterData.meType == MonsterData.Type.MapObject)
            {
                if (eMapObjectType == MapObjectType.All)
                {
                    iCount++;
                }
                else if (eMapObjectType == MapObjectType.BreakableBox && oEnemy.mMonsterData.meATKType == MonsterData.AttackType.None)
                {
                    iCount++;
                }
                else if (eMapObjectType == MapObjectType.Bomb && oEnemy.mMonsterData.meATKType == MonsterData.AttackType.Bomb)
                {
                    iCount++;
                }
            }
        }

        return iCount;
    }

    //무기 위치 원래대로
    void ResetWeaponTransform()
    {
        // Called every frame to hold the weapons at their sockets. The left weapon is mirrored on
        // Y only when the active slot holds a dagger.
        if (mWeaponLeftGObj)
        {
            mWeaponLeftGObj.transform.localPosition = Vector3.zero;
            mWeaponLeftGObj.transform.localRotation = Quaternion.identity;
            if (mHeroData.meWeaponTypeList[miWeapon] == ItemType.Dagger)
            {
                mWeaponLeftGObj.transform.localScale = new Vector3(1f, -1f, 1f);
            }
            else
            {
                mWeaponLeftGObj.transform.localScale = Vector3.one;
            }
        }

        if (mWeaponRightGObj)
        {
            mWeaponRightGObj.transform.localPosition = Vector3.zero;
            mWeaponRightGObj.transform.localRotation = Quaternion.identity;
            mWeaponRightGObj.transform.localScale = Vector3.one;
        }

    }

    //무기 교체
    public void ChangeWeaponSub(int iWeapon)
    {
        // Rebuilds the hand weapons for a slot. The old objects are re-shown (Pickup hides them),
        // the first child of each socket is destroyed and all its children are detached, then new
        // instances are parented to the sockets. Finally the enemy detect range is set for the
        // slot.
        miWeapon = iWeapon;

        if (mWeaponLeftGObj)
            mWeaponLeftGObj.SetActive(true);

        if (mWeaponRightGObj)
            mWeaponRightGObj.SetActive(true);

        mAnimator.runtimeAnimatorController = mRuntimeAnimatorControllerList[miWeapon];

        mWeaponLeftGObj = null;
        Transform t = GameManager.FindChild(transform, "W_L");
        if (t.childCount > 0)
        {
            Transform tChild = t.GetChild(0);
            GameObject.DestroyObject(tChild.gameObject);
            t.DetachChildren();
        }
        if (mLeftWeaponPrefabList[miWeapon] != null)
        {
            mWeaponLeftGObj = Instantiate(mLeftWeaponPrefabList[miWeapon]) as GameObject;
            mWeaponLeftGObj.transform.parent = t;
        }

        mWeaponRightGObj = null;
        t = GameManager.FindChild(transform, "W_R");
        if (t.childCount > 0)
        {
            Transform tChild = t.GetChild(0);
            GameObject.DestroyObject(tChild.gameObject);
            t.DetachChildren();
        }
        // There is no null check here, so the slot must have an equipped weapon when this runs.
        mWeaponRightGObj = Instantiate(mRightWeaponPrefabList[miWeapon]) as GameObject;
        mWeaponRightGObj.transform.parent = t;

        ResetWeaponTransform();

        if (iWeapon == 0)
        {
            mfEnemyDetectRange = 1.2f;
        }
        else if (iWeapon == 1)
        {
            mfEnemyDetectRange = 1.5f;
        }
        else if (iWeapon == 2)
        {
            mfEnemyDetectRange = 5f;
        }
    }

    //무기 교체
    private void ChangeWeapon(int iWeapon)
    {
        // Full weapon switch: models, then the Jump trigger when airborne (the controller has just
        // changed), then ATK, the UI highlight, the option list and the combo list. It is also
        // called with the current slot to restore weapons after a carry.
        ChangeWeaponSub(iWeapon);

        if (meState == State.Jump)
        {
            mAnimator.SetTrigger("Jump");
            mbJumpAttack = false;
        }

        CalcATKStatus(iWeapon);

        foreach (GameObject oGObj in mWeaponSelectGObjList)
        {
            oGObj.SetActive(false);
        }

        mWeaponSelectGObjList[miWeapon].SetActive(true);

        MakeEquipItemOptionDataList(miWeapon);

        MakeComboDataList(miWeapon);
    }

    //물리
    public void AddForce(Vector3 Force, ForceMode eForceMode)
    {
        // Applies the same force to every body in mRigidbodyList, including the root body.
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            oRigidbody.AddForce(Force, eForceMode);
        }
    }

    /// <summary>
    /// Zeroes linear and angular velocity on every body. Roll and jump call it before moving.
    /// </summary>
    public void RemoveForce()
    {
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            oRigidbody.velocity = Vector3.zero;
            oRigidbody.angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Plays a clip from the current slot's EffectWave prefab. Types other than Attack01, Hit,
    /// Skill01 and Skill02 play nothing.
    /// </summary>
    void PlayEffectWave(EffectWave.Type eEffectWaveType)
    {
        GameObject EffectWavePrefab = mEffectWavePrefabList[miWeapon];
        EffectWave oEffectWave = EffectWavePrefab.GetComponent<EffectWave>();

        if (eEffectWaveType == EffectWave.Type.Attack01)
        {
            SoundManager.Instance.PlayEffectWave(oEffectWave.Attack01);
        }
        else if (eEffectWaveType == EffectWave.Type.Hit)
        {
            SoundManager.Instance.PlayEffectWave(oEffectWave.Hit);
        }
        else if (eEffectWaveType == EffectWave.Type.Skill01)
        {
            SoundManager.Instance.PlayEffectWave(oEffectWave.Skill01);
        }
        else if (eEffectWaveType == EffectWave.Type.Skill02)
        {
            SoundManager.Instance.PlayEffectWave(oEffectWave.Skill02);
        }
    }

    //공격 -근접 
    void AddHit(AddHitParam AHP)
    {
        // Directions are built from the current facing: PushDir is the impulse on each target,
        // DamageMove shoves grounded targets, and HeroMove sets the lunge distance.
        Vector3 PushDir = GameManager.GetDirVector(transform.rotation, AHP.mfForce);
        PushDir.y = AHP.mfForceY;

        Vector3 DamageMove = GameManager.GetDirVector(transform.rotation, AHP.mfDamageMove);
        Vector3 HeroMove = GameManager.GetDirVector(transform.rotation, AHP.mfHeroMove);

        // In the air, a nearby flying enemy makes the hero dash toward it at 8 units per second
        // and hover kinematic for 0.2 s. On the ground, the hero lunges forward by mfHeroMove.
        if (meState == State.Jump || meState == State.JumpDown)
        {
            Vector3 DPos;
            Enemy oEnemy;
 
            if (GetEnemyDPos(GetEnemyDPosType.Physics, GetEnemyDPosFlyType.Fly, AHP.mfDistanceRange, EnemySearchMode.MinDistance, 0f, out DPos, out oEnemy))
            {
                DPos.Normalize();
                DPos.y = 0;
                if (mbAutoTarget)
                {
                    SetLookRotation(DPos);
                }

                mDashVector = DPos * 8f;
                mfDashLength = AHP.mfHeroMove;
                mRigidbody.isKinematic = true;
                mbJumpAttack = true;
                mfJumpAttackHoldTime = 0.2f;
            }
        }
        else
        {
            HeroMove.Normalize();
            mDashVector = HeroMove * 8f;
            mfDashLength = AHP.mfHeroMove;
        }

        // During Jump only flying enemies are hit. A target counts when it is within
        // mfDistanceRange and its yaw differs from the facing by less than mfAngleRange, so 90
        // covers the whole front half.
        foreach (Enemy oEnemy in mEnemyList)
        {
            if (meState == State.Jump && oEnemy.mbFly == false)
            {
                continue;
            }

            Vector3 DPos = oEnemy.GetPos() - transform.position;
            Quaternion DQ = Quaternion.LookRotation(DPos);
            float fDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(DQ.eulerAngles.y, transform.rotation.eulerAngles.y));
            if (DPos.magnitude < AHP.mfDistanceRange && fDeltaAngle < AHP.mfAngleRange)
            {
                if (oEnemy.mbFly == false && oEnemy.mbPlaySkill == false)
                {
                    oEnemy.transform.position += DamageMove;
                }
                // Enemies playing a skill are not launched, except a boss hit by a final effect.
                // Both kinds still take damage below.
                if ((oEnemy.mbPlaySkill == false) || (oEnemy.meGrade == EnemyGrade.Boss && AHP.mbFinalEffect == true))
                {
                    oEnemy.StopPlaySkill();

                    oEnemy.SetPhysicsMode(true);
                    foreach (Rigidbody oRigidbody in oEnemy.mRigidbodyList)
                    {
                        // Flying targets get their vertical speed set to 1.5 and only half the
                        // impulse, which keeps juggles from flying off.
                        if (oEnemy.mbFly == true)
                        {
                            Vector3 Velocity = oRigidbody.velocity;
                            Velocity.y = 1.5f;
                            oRigidbody.velocity = Velocity;
                            oRigidbody.AddForce(PushDir * 0.5f, ForceMode.Impulse);
                        }
                        else
                        {
                            oRigidbody.AddForce(PushDir, ForceMode.Impulse);
                        }
                    }
                    // A positive upward force launches the target with a 2 s hold. Otherwise a
                    // grounded target with a physics time goes straight to its hold phase for that
                    // long.
                    if (AHP.mfForceY > 0)
                    {
                        oEnemy.mbFly = true;
                        oEnemy.mfHoldMaxTime = 2f;
                    }
                    else
                    {
                        if (oEnemy.mbFly == false && AHP.mfPhysicsTime > 0f)
                        {
                            oEnemy.mbHoldEnd = true;
                            oEnemy.mfHoldMaxTime = AHP.mfPhysicsTime;
                        }
                    }
                }

                // Damage uses the last combo step's rate, or 100 when no step has started.
                int iATKRate = 100;
                if (mLastComboStepData != null)
                {
                    iATKRate = mLastComboStepData.miATKRate;
                }
                oEnemy.Damage(this, iATKRate, true);

                PlayEffectWave(EffectWave.Type.Hit);

                // Only real enemies extend the combo counter; map objects do not.
                if (oEnemy.mMonsterData.meType != MonsterData.Type.MapObject)
                {
                    GameManager.Instance.AddCombo();
                }
            }
        }
    }

    //공격 -원격
    void AddGunHit(AddHitParam AHP)
    {
        // Picks one primary target with GetEnemyDPos and then hits it plus any splash targets. In
        // the air, a found target makes the hero step 0.1 back from it and hover 0.2 s. On the
        // ground, the hero only turns to face the target when auto-target is on.
        bool bResult;
        Enemy oEnemy;
        Vector3 DPos;
        if (meState == State.Jump || meState == State.JumpDown)
        {
            if (mbAutoTarget)
            {
                bResult = GetEnemyDPos(GetEnemyDPosType.Physics, GetEnemyDPosFlyType.Fly, AHP.mfDistanceRange, EnemySearchMode.MinDistance, 0f, out DPos, out oEnemy);
            }
            else
            {
                bResult = GetEnemyDPos(GetEnemyDPosType.Physics, GetEnemyDPosFlyType.Fly, AHP.mfDistanceRange, EnemySearchMode.MinDistance, 20f, out DPos, out oEnemy);
            }

            if (bResult)
            {
                DPos.Normalize();
                DPos.y = 0;
                if (mbAutoTarget)
                {
                    SetLookRotation(DPos);
                }
                DPos *= 0.1f;
                transform.position += -DPos;
                mRigidbody.isKinematic = true;
                mbJumpAttack = true;
                mfJumpAttackHoldTime = 0.2f;
            }
        }
        else
        {
            if (mbAutoTarget)
            {
                bResult = GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.Ground, AHP.mfDistanceRange, EnemySearchMode.MinDistance, 0f, out DPos, out oEnemy);
            }
            else
            {
                bResult = GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.Ground, AHP.mfDistanceRange, EnemySearchMode.MinDistance, 20f, out DPos, out oEnemy);
            }

            DPos.Normalize();
            DPos.y = 0;
            if (mbAutoTarget)
            {
                SetLookRotation(DPos);
            }
        }

        // Nothing is hit unless a primary target was found.
        if (bResult)
        {
            foreach (Enemy TEnemy in mEnemyList)
            {
                if (meState == State.Jump && TEnemy.mbFly == false)
                {
                    continue;
                }

                // Splash distance is measured from the primary target's transform, while the angle
                // is checked against the hero's facing. A splash range of 0 limits the hit to the
                // primary target.
                DPos = TEnemy.GetPos() - oEnemy.transform.position;
                Quaternion DQ = Quaternion.LookRotation(DPos);
                float fDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(DQ.eulerAngles.y, transform.rotation.eulerAngles.y));
                if (TEnemy == oEnemy || ((AHP.mfSplashAttackRange != 0) && DPos.magnitude < AHP.mfSplashAttackRange && fDeltaAngle < AHP.mfAngleRange))
                {
                    if ((TEnemy.mbPlaySkill == false) || (TEnemy.meGrade == EnemyGrade.Boss && AHP.mbFinalEffect == true))
                    {
                        TEnemy.StopPlaySkill();

                        TEnemy.SetPhysicsMode(true);

                        Vector3 DamageMove = GameManager.GetDirVector(transform.rotation, AHP.mfDamageMove);
                        TEnemy.transform.position += DamageMove;

                        Vector3 PushDir = GameManager.GetDirVector(transform.rotation, AHP.mfForce);
                        PushDir.y = AHP.mfForceY;

                        foreach (Rigidbody oRigidbody in TEnemy.mRigidbodyList)
                        {
                            // Flying targets have their vertical speed set to 2 and still take the
                            // full impulse.
                            if (TEnemy.mbFly == true)
                            {
                                Vector3 Velocity = oRigidbody.velocity;
                                Velocity.y = 2f;
                                oRigidbody.velocity = Velocity;
                            }
                            oRigidbody.AddForce(PushDir, ForceMode.Impulse);
                        }
                        if (AHP.mfForceY > 0)
                        {
                            TEnemy.mbFly = true;
                            TEnemy.mfHoldMaxTime = 2f;
                        }
                        else
                        {
                            if (TEnemy.mbFly == false && AHP.mfPhysicsTime > 0f)
                            {
                                TEnemy.mbHoldEnd = true;
                                TEnemy.mfHoldMaxTime = AHP.mfPhysicsTime;
                            }
                        }
                    }

                    int iATKRate = 100;
                    if (mLastComboStepData != null)
                    {
                        iATKRate = mLastComboStepData.miATKRate;
                    }
                    TEnemy.Damage(this, iATKRate, true);

                    PlayEffectWave(EffectWave.Type.Hit);

                    if (TEnemy.mMonsterData.meType != MonsterData.Type.MapObject)
                    {
                        GameManager.Instance.AddCombo();
                    }
                }
            }
        }
    }

    //최종 효과들
    void SetFinalEffect()
    {
        // Clears mbFinalEffect, then applies the final effect when the last started step closes
        // its combo. Airbone uses mfValue01 as horizontal and mfValue02 as vertical force with a 2
        // s hold. KnockBack uses mfValue02 as the physics time. Any other effect except DownAttack
        // only shakes the camera.
        mAHP.mbFinalEffect = false;

        if (mLastComboStepData != null && mLastComboStepData.mbFinalStep == true)
        {
            if (mLastComboStepData.mComboData.meFinalEfect == ComboData.FinalEffect.Airbone)
            {
                mAHP.mfForce = mLastComboStepData.mComboData.mfValue01;
                mAHP.mfForceY = mLastComboStepData.mComboData.mfValue02;
                mAHP.mfPhysicsTime = 2f;
                mAHP.mbFinalEffect = true;
                mComboString += "F";
                GameManager.Instance.ShakeCamera(0.04f, 0.02f);
            }
            else if (mLastComboStepData.mComboData.meFinalEfect == ComboData.FinalEffect.KnockBack)
            {
                mAHP.mfForce = mLastComboStepData.mComboData.mfValue01;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = mLastComboStepData.mComboData.mfValue02;
                mAHP.mbFinalEffect = true;
                mComboString += "F";
                GameManager.Instance.ShakeCamera(0.04f, 0.02f);
            }
            else if (mLastComboStepData.mComboData.meFinalEfect != ComboData.FinalEffect.DownAttack)
            {
                GameManager.Instance.ShakeCamera(0.04f, 0.02f);
            }
        }
    }

    //공격 이벤트
    void AttackEvent(AnimationEvent AniEvent)
    {
        // Animation event that deals attack damage. Rolling suppresses it.
        if (meState == State.Roll)
        {
            return;
        }

        // A negative intParameter opens the next-attack window, and its absolute value picks the
        // hit variant. With an auto combo running, the window instead triggers the next scripted
        // step directly.
        int iHitEffect = Mathf.Abs(AniEvent.intParameter);
        if (AniEvent.intParameter < 0)   //네 공격을 받아들일 수 있음
        {
            mbNextAttack = true;
            if (mAutoComboData != null)
            {
                miComboStep++;
                if (miComboStep < mAutoComboData.maComboStepData.Length)
                {
                    ComboStepData oCSData = mAutoComboData.maComboStepData[miComboStep];
                    mAnimator.SetTrigger(oCSData.mAniTrigger);
                }
            }
        }

        // floatParameter picks a hit profile: 99 is a launcher, 1 to 4 are melee profiles, and 5
        // and 6 are gun profiles. Within a profile the base values are set first and
        // SetFinalEffect may override force fields. Variants such as 11, 12, 21 and 22 then
        // overwrite every field again, keeping only the final-effect flag. Unlisted variants deal
        // no hit.
        if (AniEvent.floatParameter == 99)
        {
            if (iHitEffect == 1)
            {
                mAHP.mfDistanceRange = 1.2f;
                mAHP.mfAngleRange = 90;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 1.5f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0;
                mAHP.mfHeroMove = 0;
                SetFinalEffect();
                AddHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 1)
        {
            // Profile 1 is a 1.2 reach in a 90° cone with a light shove. Variant 11 adds a small
            // hop and a 0.3 lunge; variant 12 slams down with force 1 and -1.5 upward.
            mAHP.mfDistanceRange = 1.2f;
            mAHP.mfAngleRange = 90;
            mAHP.mfForce = 0.05f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.1f;
            mAHP.mfDamageMove = 0.12f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddHit(mAHP);
            }
            else if (iHitEffect == 11)
            {
                mAHP.mfDistanceRange = 1.2f;
                mAHP.mfAngleRange = 90;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0.3f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.2f;
                mAHP.mfHeroMove = 0.3f;
                AddHit(mAHP);
            }
            else if (iHitEffect == 12)
            {
                mAHP.mfDistanceRange = 1.2f;
                mAHP.mfAngleRange = 90;
                mAHP.mfForce = 1f;
                mAHP.mfForceY = -1.5f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0f;
                mAHP.mfHeroMove = 0.1f;
                AddHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 2)
        {
            // Profile 2 reaches 1.5 in a narrower 70° cone with the same variant pattern as
            // profile 1.
            mAHP.mfDistanceRange = 1.5f;
            mAHP.mfAngleRange = 70f;
            mAHP.mfForce = 0.05f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.1f;
            mAHP.mfDamageMove = 0.12f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddHit(mAHP);
            }
            else if (iHitEffect == 11)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 70f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.2f;
                mAHP.mfHeroMove = 0.3f;
                AddHit(mAHP);
            }
            else if (iHitEffect == 12)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 70f;
                mAHP.mfForce = 1f;
                mAHP.mfForceY = -1.5f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0f;
                mAHP.mfHeroMove = 0.1f;
                AddHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 3)
        {
            // Profile 3 reaches 1.5 in a 100° cone. Variant 21 shoves 0.5; variant 22 knocks away
            // with force 2 and a small lift.
            mAHP.mfDistanceRange = 1.5f;
            mAHP.mfAngleRange = 100f;
            mAHP.mfForce = 0.01f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.1f;
            mAHP.mfDamageMove = 0.2f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddHit(mAHP);
            }
            else if (iHitEffect == 21)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 100f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0.1f;
                mAHP.mfDamageMove = 0.5f;
                mAHP.mfHeroMove = 0f;
                AddHit(mAHP);
            }
            else if (iHitEffect == 22)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 100f;
                mAHP.mfForce = 2f;
                mAHP.mfForceY = 0.5f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0f;
                mAHP.mfHeroMove = 0.1f;
                AddHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 4)
        {
            mAHP.mfDistanceRange = 1.5f;
            mAHP.mfAngleRange = 100f;
            mAHP.mfForce = 0.01f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.1f;
            mAHP.mfDamageMove = 0.2f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddHit(mAHP);
            }
            else if (iHitEffect == 11)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 100f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.2f;
                mAHP.mfHeroMove = 0.2f;
                AddHit(mAHP);
            }
            else if (iHitEffect == 12)
            {
                mAHP.mfDistanceRange = 1.5f;
                mAHP.mfAngleRange = 100f;
                mAHP.mfForce = 1f;
                mAHP.mfForceY = -1.5f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0f;
                mAHP.mfHeroMove = 0.1f;
                AddHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 5)   //총 공격
        {
            // Gun profile 5 is single target: the splash range is 0, so only the primary target
            // within 5 units is hit. Variant 12 pushes harder.
            mAHP.mfDistanceRange = 5f;
            mAHP.mfAngleRange = 0f;
            mAHP.mfSplashAttackRange = 0f;
            mAHP.mfForce = 0.1f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.1f;
            mAHP.mfDamageMove = 0.2f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddGunHit(mAHP);
            }
            else if (iHitEffect == 2)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 0f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0.2f;
                mAHP.mfDamageMove = 0.15f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
                // Variant 2 is the held move-attack shot and costs 2 SP per hit.
                AddSP(-2);
            }
            else if (iHitEffect == 11)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 0f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.15f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
            }
            else if (iHitEffect == 12)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 0f;
                mAHP.mfForce = 0.5f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.15f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
            }
        }
        else if (AniEvent.floatParameter == 6)
        {
            // Gun profile 6 adds a 0.8 splash around the primary target within the hero's 90°
            // cone.
            mAHP.mfDistanceRange = 5f;
            mAHP.mfAngleRange = 90;
            mAHP.mfSplashAttackRange = 0.8f;
            mAHP.mfForce = 0.1f;
            mAHP.mfForceY = 0f;
            mAHP.mfPhysicsTime = 0.2f;
            mAHP.mfDamageMove = 0.3f;
            mAHP.mfHeroMove = 0f;
            SetFinalEffect();

            if (iHitEffect == 1)
            {
                AddGunHit(mAHP);
            }
            else if (iHitEffect == 2)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 90;
                mAHP.mfSplashAttackRange = 0.8f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0.2f;
                mAHP.mfDamageMove = 0.3f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
                AddSP(-2);
            }
            else if (iHitEffect == 11)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 90;
                mAHP.mfSplashAttackRange = 0.8f;
                mAHP.mfForce = 0.1f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.3f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
            }
            else if (iHitEffect == 12)
            {
                mAHP.mfDistanceRange = 5f;
                mAHP.mfAngleRange = 90;
                mAHP.mfSplashAttackRange = 0.8f;
                mAHP.mfForce = 0.5f;
                mAHP.mfForceY = 0f;
                mAHP.mfPhysicsTime = 0f;
                mAHP.mfDamageMove = 0.3f;
                mAHP.mfHeroMove = 0f;
                AddGunHit(mAHP);
            }
        }
    }

    /// <summary>
    /// Animation event that moves the hero forward by floatParameter units along the facing.
    /// </summary>
    void MoveEvent(AnimationEvent AniEvent)
    {
        Vector3 DPos = GameManager.GetDirVector(transform.rotation, AniEvent.floatParameter);
        transform.position += DPos;
    }

    /// <summary>
    /// First active skill event. It resumes enemies, then launches every non-skill enemy within 2
    /// units 0.5 outward and 2 up, and damages all of them at the active skill rate.
    /// </summary>
    void SkillEvent1(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();
        GameManager.Instance.ShakeCamera(0.3f, 0.02f);

        int iATKRate = GetCurActiveSkillATKRate();

        foreach (Enemy oEnemy in mEnemyList)
        {
            Vector3 DPos = oEnemy.GetPos() - transform.position;
            if (DPos.magnitude < 2f)
            {
                if (oEnemy.mbPlaySkill == false)
                {
                    oEnemy.SetPhysicsMode(true);
                    oEnemy.mbFly = true;
                    oEnemy.mfHoldMaxTime = 2f;
                    Quaternion DQ = Quaternion.LookRotation(DPos);
                    Vector3 Dir = GameManager.GetDirVector(DQ, 0.5f);
                    Dir.y = 2f;
                    oEnemy.AddForce(Dir, ForceMode.Impulse);
                }

                oEnemy.Damage(this, iATKRate, true);
            }
        }

    }

    /// <summary>
    /// One blast of skill 2 at a world point. It spawns the Bomb2 effect and plays its sound,
    /// launches non-skill enemies within 1 unit, and damages every enemy in range.
    /// </summary>
    void Skill2Bomb(Vector3 Pos)
    {
        GameManager.Instance.ShakeCamera(0.3f, 0.02f);

        GameObject oGObj = Instantiate(Resources.Load<GameObject>("Effect/Bomb2")) as GameObject;
        oGObj.transform.position = Pos;
        oGObj.transform.localRotation = Quaternion.identity;
        oGObj.transform.localScale = Vector3.one;

        GameManager.Instance.PlayEffectWave(EffectWaveType.Bomb);

        int iATKRate = GetCurActiveSkillATKRate();

        foreach (Enemy oEnemy in mEnemyList)
        {
            Vector3 DPos = oEnemy.GetPos() - Pos;
            if (DPos.magnitude < 1f)
            {
                if (oEnemy.mbPlaySkill == false)
                {
                    oEnemy.SetPhysicsMode(true);
                    oEnemy.mbFly = true;
                    oEnemy.mfHoldMaxTime = 2f;
                    Quaternion DQ = Quaternion.LookRotation(DPos);
                    Vector3 Dir = GameManager.GetDirVector(DQ, 0.5f);
                    Dir.y = 1.8f;
                    oEnemy.AddForce(Dir, ForceMode.Impulse);

                    GameManager.Instance.PlayEffectWave(EffectWaveType.BombHit);
                }

                oEnemy.Damage(this, iATKRate, true);
            }
        }
    }

    /// <summary>
    /// Five blasts 0.7 apart along the facing captured at start, 0.5 s apart. They land at 0.7,
    /// 1.4, 2.1, 2.8 and 3.5 units over 2 s.
    /// </summary>
    IEnumerator Skill2Coroutine()
    {
        Vector3 Dir = GameManager.GetDirVector(transform.rotation, 0.7f);

        Vector3 Pos = transform.position;
        for (int i = 0; i < 5; i++)
        {
            Pos += Dir;
            Skill2Bomb(Pos);
            yield return new WaitForSeconds(0.5f);
        }
    }

    void SkillEvent2(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();
        GameManager.Instance.ShakeCamera(0.3f, 0.02f);

        StartCoroutine(Skill2Coroutine());
    }

    /// <summary>
    /// Skill 3 makes Update drive the hero forward at 4 units per second for 0.5 s, which is 2
    /// units, and then clears "Skillb".
    /// </summary>
    void SkillEvent3(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();
        mAnimator.SetFloat("Skillb", 1f);
        mfSkill3Time = 0.5f;
    }

    /// <summary>
    /// Skill 4 hits within 2 units and 100° of the facing, launching forward 2 and up 1.
    /// </summary>
    void SkillEvent4(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();
        GameManager.Instance.ShakeCamera(0.3f, 0.02f);

        Vector3 Dir = GameManager.GetDirVector(transform.rotation, 2f);
        Dir.y = 1f;

        int iATKRate = GetCurActiveSkillATKRate();

        foreach (Enemy oEnemy in mEnemyList)
        {
            Vector3 DPos = oEnemy.GetPos() - transform.position;
            Quaternion DQ = Quaternion.LookRotation(DPos);
            float fDeltaAngle = Mathf.Abs(Mathf.DeltaAngle(DQ.eulerAngles.y, transform.rotation.eulerAngles.y));
            if (DPos.magnitude < 2f && fDeltaAngle < 100f)
            {
                if (oEnemy.mbPlaySkill == false)
                {
                    oEnemy.SetPhysicsMode(true);
                    oEnemy.mbFly = true;
                    oEnemy.mfHoldMaxTime = 2f;
                    oEnemy.AddForce(Dir, ForceMode.Impulse);
                }

                oEnemy.Damage(this, iATKRate, true);
            }
        }
    }

    /// <summary>
    /// Skill 5 captures non-skill enemies within 1.5 units in endless physics, and Update orbits
    /// and damages them for 2 s.
    /// </summary>
    void SkillEvent5(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();

        mSkill5EnemyList.Clear();
        foreach (Enemy oEnemy in mEnemyList)
        {
            Vector3 DPos = oEnemy.GetPos() - transform.position;
            if (DPos.magnitude < 1.5f && oEnemy.mbPlaySkill == false)
            {
                oEnemy.SetPhysicsMode(true);
                oEnemy.mbEndlessPhysics = true;
                oEnemy.mfHoldMaxTime = 2f;
                mSkill5EnemyList.Add(oEnemy);
            }
        }

        // For each captured enemy, picks one random child rigidbody other than the pelvis. If the
        // pick is the pelvis, it steps to the next index, wrapping around. Update moves this body
        // and the pelvis together.
        miRBIndexList = new int[mSkill5EnemyList.Count];
        for (int i = 0; i < mSkill5EnemyList.Count; i++)
        {
            Enemy oEnemy = mSkill5EnemyList[i];
            Rigidbody[] Rigidbodies = oEnemy.gameObject.GetComponentsInChildren<Rigidbody>();

            int iIndex = Random.Range(0, Rigidbodies.Length);
            if (Rigidbodies[iIndex].transform == oEnemy.mPelvisTransform)
            {
                iIndex = (iIndex + 1) % Rigidbodies.Length;
            }
            miRBIndexList[i] = iIndex;
        }

        mfSkill5Time = 2f;
        mfSkill5DamageTime = 0f;
    }

    /// <summary>
    /// Skill 6 hits within 1.5 of a point 1 unit ahead along mLookRotation, launching forward 2 and
    /// up 1.
    /// </summary>
    void SkillEvent6(AnimationEvent AniEvent)
    {
        GameManager.Instance.ZoomCamera(30f, 70f);
        PlayEnemy();
        GameManager.Instance.ShakeCamera(0.3f, 0.02f);

        Vector3 Dir = GameManager.GetDirVector(transform.rotation, 2f);
        Dir.y = 1f;

        Vector3 Pos = transform.position + GameManager.GetDirVector(mLookRotation, 1f);

        int iATKRate = GetCurActiveSkillATKRate();

        foreach (Enemy oEnemy in mEnemyList)
        {
            if ((oEnemy.GetPos() - Pos).magnitude < 1.5f)
            {
                if (oEnemy.mbPlaySkill == false)
                {
                    oEnemy.SetPhysicsMode(true);
                    oEnemy.mbFly = true;
                    oEnemy.mfHoldMaxTime = 2f;
                    oEnemy.AddForce(Dir, ForceMode.Impulse);
                }

                oEnemy.Damage(this, iATKRate, true);
            }
        }
    }

    /// <summary>
    /// Spawns an effect loaded from "Effect" with the event string appended directly. intParameter
    /// 0 places it at the hero. 1 and 2 attach it to the right or left weapon; without that weapon
    /// it stays where Instantiate put it.
    /// </summary>
    void EffectEvent(AnimationEvent AniEvent)
    {
        GameObject oGObj = Resources.Load<GameObject>("Effect" + AniEvent.stringParameter);
        if (oGObj)
        {
            GameObject oPGObj = Instantiate(oGObj) as GameObject;

            if (AniEvent.intParameter == 0)
            {
                oPGObj.transform.position = transform.position;
                oPGObj.transform.rotation = transform.rotation;
                oPGObj.transform.localScale = Vector3.one;
            }
            else if (AniEvent.intParameter == 1)
            {
                if (mWeaponRightGObj)
                {
                    oPGObj.transform.parent = mWeaponRightGObj.transform;
                    oPGObj.transform.localPosition = Vector3.zero;
                    oPGObj.transform.localRotation = Quaternion.identity;
                    oPGObj.transform.localScale = Vector3.one;
                }
            }
            else if (AniEvent.intParameter == 2)
            {
                if (mWeaponLeftGObj)
                {
                    oPGObj.transform.parent = mWeaponLeftGObj.transform;
                    oPGObj.transform.localPosition = Vector3.zero;
                    oPGObj.transform.localRotation = Quaternion.identity;
                    oPGObj.transform.localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// The event's intParameter is cast straight to EffectWave.Type.
    /// </summary>
    void EffectWaveEvent(AnimationEvent AniEvent)
    {
        PlayEffectWave((EffectWave.Type)AniEvent.intParameter);
    }

    //즉시 손상.
    public void DamageDirect(int iDamage, float fScale)
    {
        // Applies damage with no defense, clamps HP at 0 and shows the number. If HP falls below
        // 5% of max and the HP potion instant item is equipped, it is consumed: HP becomes half of
        // max and everything freezes 2 s. For example, with max 1000 the threshold is 50, so HP 49
        // or 0 becomes 500 before Update checks for death.
        miHP -= iDamage;
        if (miHP < 0)
        {
            miHP = 0;
        }

        if (miHP < miMaxHP * 5 / 100 && GameManager.Instance.IsEquipInstantUseItem(ITEMCODE.HPPOTION))
        {
            miHP = miMaxHP / 2;
            StopMotion(2f);
            StopMotionEnemy(2f);

            GameObject oGObj = Instantiate(GameManager.Instance.mHPPotionEffectPrefab) as GameObject;
            oGObj.transform.position = transform.position;
            oGObj.transform.localScale = Vector3.one;
            GameManager.Instance.UseInstantUseItem(ITEMCODE.HPPOTION);

            GameManager.Instance.PlayEffectWave(EffectWaveType.HPPotion01);
            GameManager.Instance.PlayEffectWave(EffectWaveType.HPPotion02);
        }

        Vector3 DPos = transform.position;
        DPos.y += 0.8f;
        GameManager.Instance.AddTextPanel(GameManager.TextPanelType.Type02, DPos, iDamage.ToString(), fScale);
    }

    //손상시키다.
    public void Damage(Enemy oEnemy, int iATKRate, EnemySkillData oEnemySkillData)
    {
        // Hits taken in physics mode, while rolling or while a skill plays are ignored.
        if (mbPhysics == true || meState == State.Roll || mbPlaySkill == true)
        {
            return;
        }

        // Enemy ATK × rate / 100, then defense at one seventh weight, then the DamageDown
        // percentage. For example, ATK 200 and rate 150 give 300; DEF 70 gives 300 × 100 / 110 =
        // 272; DamageDown 10 gives 244.
        int iAllDamage = oEnemy.miATK * iATKRate / 100;
        int iDamage = iAllDamage * 100 / (100 + miDEF / 7);
        iDamage = iDamage * (100 - miOptDamageDown) / 100;
        float fScale = 1f;

        // A critical happens when Random.Range(0, 100) is below the enemy's critical. It
        // multiplies damage by (150 + CDamage)%, so CDamage 20 turns 244 into 414, and shows a
        // larger number.
        int iValue = Random.Range(0, 100);
        if (iValue < oEnemy.miCritical)
        {
            iDamage = iDamage * (150 + oEnemy.miCDamage) / 100;
            fScale = 1.8f;
        }

        // Brief hit-stop on both sides before damage, so the potion freeze in DamageDirect can
        // extend it to 2 s.
        StopMotion(0.1f);
        oEnemy.StopMotion(0.1f);

        DamageDirect(iDamage, fScale);

        // Each hit taken restores 10 SP plus the passive damage recovery amount.
        AddSP(10);
        AddSP(miOptDamageRecoverySP);

        if (oEnemySkillData != null)
        {
            if (oEnemySkillData.meSkillEffect == EnemySkillData.SkillEffect.Stun)
            {
                Stun(oEnemySkillData.mfEffectValue1);
            }
            else if (oEnemySkillData.meSkillEffect == EnemySkillData.SkillEffect.KnockBack)
            {
                KnockBack(oEnemy.transform.position, oEnemySkillData.mfEffectValue1, oEnemySkillData.mfEffectValue2);
            }
            else if (oEnemySkillData.meSkillEffect == EnemySkillData.SkillEffect.Airbone)
            {
                Airbone(oEnemy.transform.position, oEnemySkillData.mfEffectValue1, oEnemySkillData.mfEffectValue2);
            }
            else if (oEnemySkillData.meSkillEffect == EnemySkillData.SkillEffect.DamageOverTime)
            {
                // The total DOT damage is 5 × enemy ATK × skill rate / 100, spread over
                // mfEffectValue1 seconds in ticks of mfEffectValue2.
                int iTotalDamage = 5 * oEnemy.miATK * oEnemySkillData.miSkillATKRate / 100;
                DamageOverTime(iTotalDamage, oEnemySkillData.mfEffectValue1, oEnemySkillData.mfEffectValue2);
            }
            else if (oEnemySkillData.meSkillEffect == EnemySkillData.SkillEffect.Slow)
            {
                Slow(oEnemySkillData.mfEffectValue1, oEnemySkillData.mfEffectValue2);
            }
        }
    }

    //백분율 손상
    public void PercentDamage(int iPercent)
    {
        // Takes a share of max HP, ignoring defense, the potion and hit-stop. For example, max 800
        // at 25% loses 200.
        int iDamage = miMaxHP * iPercent / 100;
        miHP -= iDamage;
        if (miHP < 0)
        {
            miHP = 0;
        }

        Vector3 DPos = transform.position;
        DPos.y += 0.8f;
        GameManager.Instance.AddTextPanel(GameManager.TextPanelType.Type02, DPos, iDamage.ToString(), 1.3f);
    }

    /// <summary>
    /// Fills mComboDataList from the combo table for the active slot's weapon type, then makes
    /// every combo valid again at step 0.
    /// </summary>
    public void MakeComboDataList(int iWeapon)
    {
        if (mComboDataList == null)
        {
            mComboDataList = new List<ComboData>();
        }

        GameManager.Instance.mComboTable.GetComboDataList(mHeroData.meWeaponTypeList[miWeapon], mComboDataList);
        ResetComboStep();
    }

    /// <summary>
    /// Marks every combo as matchable again and restarts at step 0.
    /// </summary>
    void ResetComboStep()
    {
        foreach (ComboData oCData in mComboDataList)
        {
            oCData.bValid = true;
        }

        miComboStep = 0;
    }

    /// <summary>
    /// Read-only check for whether a valid combo of this type expects this button at the current
    /// step. Each valid combo must have a step at index miComboStep.
    /// </summary>
    public bool GetValidComboStepFlag(ComboData.ComboType eComboType, ButtonType eButtonType)
    {
        foreach (ComboData oCData in mComboDataList)
        {
            if (oCData.bValid && oCData.meComboType == eComboType && oCData.maComboStepData[miComboStep].meButtonType == eButtonType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Narrows the valid combos like a prefix match. Every combo of another type, or one wanting
    /// another button at this step, is invalidated. The last survivor's step is returned, or null.
    /// For example, with AAB and ABA, pressing B at step 1 drops AAB and keeps ABA.
    /// </summary>
    ComboStepData GetValidComboStep(ComboData.ComboType eComboType, ButtonType eButtonType)
    {
        ComboStepData oCStepData = null;
        foreach (ComboData oCData in mComboDataList)
        {
            if (oCData.bValid && oCData.meComboType == eComboType)
            {
                if (oCData.maComboStepData[miComboStep].meButtonType == eButtonType)
                {
                    oCStepData = oCData.maComboStepData[miComboStep];
                }
                else
                {
                    oCData.bValid = false;
                }
            }
            else
            {
                oCData.bValid = false;
            }
        }

        return oCStepData;
    }

    //자동 콤보
    public void PlayAutoCombo(int iIndex)
    {
        // Starts a scripted combo from step 0. Later steps come from AttackEvent windows, not from
        // buttons.
        mAutoComboData = mComboDataList[iIndex];
        miComboStep = 0;

        ComboStepData oComboStepData = mAutoComboData.maComboStepData[miComboStep];
        mAnimator.SetTrigger(oComboStepData.mAniTrigger);
    }

    /// <summary>
    /// Turns an attack button into a combo step for the current state.
    /// </summary>
    void AddAttack(ButtonType eButtonType)
    {
        AnimatorStateInfo oASInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorTransitionInfo oATInfo = mAnimator.GetAnimatorTransitionInfo(0);

        if (meState == State.Normal)
        {
            // Presses during the last step's animator transition are ignored. From idle or run the
            // combo restarts, and a press that matches nothing restarts and is tried again as step
            // 0.
            if (mLastComboStepData == null || (mLastComboStepData != null && oATInfo.IsName(mLastComboStepData.mAniTransition) == false))
            {
                if (oASInfo.IsName("idle") == true || oASInfo.IsName("run") == true)
                {
                    ResetComboStep();
                }

                ComboStepData oCStepData = GetValidComboStep(ComboData.ComboType.Normal, eButtonType);
                if (oCStepData == null)
                {
                    ResetComboStep();
                    oCStepData = GetValidComboStep(ComboData.ComboType.Normal, eButtonType);
                }

                if (oCStepData != null)
                {
                    // Step 0 from idle or run starts at once, or throws when carrying and A was
                    // pressed. A later step is only queued, and only while the last step's state
                    // plays; Update fires it once AttackEvent opens the window.
                    if (miComboStep == 0 && (oASInfo.IsName("idle") == true || oASInfo.IsName("run") == true))
                    {
                        if (mPickupEnemy && (eButtonType == ButtonType.A))
                        {
                            Throw();
                        }
                        else
                        {
                            Vector3 DPos;
                            Enemy oEnemy;
                            if (GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.All, mfEnemyDetectRange, EnemySearchMode.MinAngle, 0, out DPos, out oEnemy))
                            {
                                DPos.y = 0f;
                                if (mbAutoTarget)
                                {
                                    SetLookRotation(DPos);
                                }
                            }

                            if (eButtonType == ButtonType.A)
                            {
                                mComboString = "A";
                            }
                            else if (eButtonType == ButtonType.B)
                            {
                                mComboString = "B";
                            }

                            mAnimator.SetTrigger(oCStepData.mAniTrigger);
                            mLastAttackStr = oCStepData.mAniTrigger;
                            mbNextAttack = false;
                            mLastComboStepData = oCStepData;
                            miComboStep++;
                        }
                    }
                    else
                    {
                        if (oASInfo.IsName(mLastComboStepData.mAniState))
                        {
                            if (eButtonType == ButtonType.A)
                            {
                                mNextAttackButtonStr = "A";
                            }
                            else if (eButtonType == ButtonType.B)
                            {
                                mNextAttackButtonStr = "B";
                            }
                            mNextAttackStr = oCStepData.mAniTrigger;
                            mNextComboStepData = oCStepData;
                        }
                    }
                }
                else
                {
                    ResetComboStep();
                }
            }
        }
        else if (meState == State.Jump)
        {
            ComboStepData oCStepData = GetValidComboStep(ComboData.ComboType.Jump, eButtonType);
            if (oCStepData == null)
            {
                ResetComboStep();
                oCStepData = GetValidComboStep(ComboData.ComboType.Jump, eButtonType);
            }

            if (oCStepData != null)
            {
                // Air combos start after 5% of the jump animation. "JAttack4" also begins the
                // dive.
                if (miComboStep == 0)
                {
                    if (oASInfo.IsName("jump") == true && oASInfo.normalizedTime > 0.05f && oATInfo.IsName(oCStepData.mAniTransition) == false)
                    {
                        if (eButtonType == ButtonType.A)
                        {
                            mComboString = "A";
                        }
                        else if (eButtonType == ButtonType.B)
                        {
                            mComboString = "B";
                        }

                        mAnimator.SetTrigger(oCStepData.mAniTrigger);

                        if (oCStepData.mAniTrigger == "JAttack4")
                        {
                            JumpDown();
                        }

                        mLastAttackStr = oCStepData.mAniTrigger;
                        mbNextAttack = false;
                        mLastComboStepData = oCStepData;
                        miComboStep++;
                    }
                }
                else
                {
                    if (eButtonType == ButtonType.A)
                    {
                        mNextAttackButtonStr = "A";
                    }
                    else if (eButtonType == ButtonType.B)
                    {
                        mNextAttackButtonStr = "B";
                    }
                    mNextAttackStr = oCStepData.mAniTrigger;
                    mNextComboStepData = oCStepData;
                }
            }
            else
            {
                ResetComboStep();
            }
        }
        else if (meState == State.Roll)
        {
            if (mLastComboStepData == null || (mLastComboStepData != null && oATInfo.IsName(mLastComboStepData.mAniTransition) == false))
            {
                ComboStepData oCStepData = GetValidComboStep(ComboData.ComboType.Roll, eButtonType);
                if (oCStepData == null)
                {
                    ResetComboStep();
                    oCStepData = GetValidComboStep(ComboData.ComboType.Roll, eButtonType);
                }

                if (oCStepData != null)
                {
                    // A roll attack is queued during the first part of the roll and fired by
                    // Update.
                    if (miComboStep == 0)
                    {
                        if (oASInfo.IsName("roll") == true && oASInfo.normalizedTime > 0.05f)
                        {
                            mNextAttackStr = oCStepData.mAniTrigger;
                            mNextComboStepData = oCStepData;
                        }
                    }
                }
            }
        }

        else if (meState == State.Dash)
        {
            // During a dash any attack button becomes the upper kick, triggered once.
            if (oASInfo.IsName("upperkick") == false)
            {
                mAnimator.SetTrigger("UpperKick");
            }
        }
    }

    //롤
    void Roll()
    {
        // Rolls toward the stick direction, or straight ahead without input, at 4 units per second
        // over 2.5 units, which takes about 0.63 s. Update returns to Normal once the distance is
        // spent and the animator is back in idle.
        if (mbPlaySkill == false)
        {
            RemoveForce();

            mAnimator.SetTrigger("Roll");

            Vector3 DPos = GetMoveControlDPos();

            if (DPos.magnitude > 0)
            {
                SetLookRotation(DPos);
                mDashVector = DPos * 4f;
            }
            else
            {
                mDashVector = GameManager.GetDirVector(transform.rotation, 4f);
            }

            mfDashLength = 2.5f;
            meState = State.Roll;
            mfRollStartTime = Time.time;

            mbNextAttack = false;
        }
    }

    //돌진
    void Dash()
    {
        // Only within 0.2 s of a roll start and with a ground enemy within 5 units. It turns to
        // the enemy and dashes at 8 units per second, stopping 0.7 short, so an enemy 3 units away
        // gives a 2.3 dash.
        float fTime = Time.time - mfRollStartTime;

        Vector3 DPos;
        Enemy oEnemy;
        if (meState == State.Roll && fTime < 0.2f && GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.Ground, 5f, EnemySearchMode.MinDistance, 0, out DPos, out oEnemy))
        {
            mAnimator.CrossFade("dash", 0.1f);
            mAnimator.SetTrigger("Dash");

            DPos.y = 0f;
            SetLookRotation(DPos);

            mDashVector = DPos;
            mfDashLength = mDashVector.magnitude - 0.7f;
            mDashVector.Normalize();
            mDashVector *= 8f;

            meState = State.Dash;
        }
    }

    /// <summary>
    /// With bAddForce and not already jumping, launches upward at fForce (Update passes 5).
    /// Otherwise it only switches to the falling state, as when walking off a ledge, and
    /// cross-fades into the jump animation at 40% unless carrying.
    /// </summary>
    public void Jump(bool bAddForce, float fForce)
    {
        if (mbPlaySkill == false)
        {
            if (bAddForce == true && meState != State.Jump)
            {
                meState = State.Jump;
                mRigidbody.useGravity = true;
                mRigidbody.isKinematic = false;
                mRigidbody.velocity = new Vector3(0f, fForce, 0f);
                mAnimator.SetTrigger("Jump");
                mbJumpAttack = false;
            }
            else
            {
                meState = State.Jump;
                mRigidbody.useGravity = true;
                mRigidbody.isKinematic = false;

                if (mPickupEnemy == null)
                {
                    mAnimator.CrossFade("jump", 0.1f, 0, 0.4f);
                }
            }
        }
    }

    //제이엠프다운
    void JumpDown()
    {
        // Dives at 45° forward-down at 10 units per second for up to 1.5 s. The landing height is
        // the highest ray hit that is neither the hero nor an enemy. It starts at 0 and is only
        // raised, so landings are never below y 0.
        mJumpDownVector = GameManager.GetDirVector(transform.rotation, 1f);
        mJumpDownVector.y = -1f;
        mJumpDownVector.Normalize();
        mfJumpDownGroundY = 0f;
        RaycastHit[] Hits = Physics.RaycastAll(new Ray(transform.position, mJumpDownVector));
        foreach (RaycastHit Hit in Hits)
        {
            if (Hit.transform.IsChildOf(transform) == false)
            {
                bool bIsChild = false;
                foreach (Enemy oEnemy in mEnemyList)
                {
                    if (Hit.transform.IsChildOf(oEnemy.transform))
                    {
                        bIsChild = true;
                        break;
                    }
                }

                if (bIsChild == false)
                {
                    if (mfJumpDownGroundY < Hit.point.y)
                    {
                        mfJumpDownGroundY = Hit.point.y;
                    }
                }
            }
        }
        mJumpDownVector *= 10f;
        mfJumpDownTime = 1.5f;
        meState = State.JumpDown;
    }

    //집기 가능한 확인
    public bool CheckPickup()
    {
        // The same test Pickup uses, without side effects, and it also rejects bosses. It needs no
        // current carry, the Normal state, and a pickable ground enemy within 0.5.
        Vector3 DPos;
        Enemy oEnemy;
        if (!mPickupEnemy && meState == State.Normal && GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.Ground, 0.5f, EnemySearchMode.PickupObject, 0, out DPos, out oEnemy) && oEnemy != null && oEnemy.meGrade != EnemyGrade.Boss)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lifts a nearby enemy. It ends any move attack, swaps to the pickup controller, hides the
    /// weapons and takes the enemy out of physics as a kinematic carried object. Update then holds
    /// it 1 unit above the hero.
    /// </summary>
    void Pickup()
    {
        Vector3 DPos;
        Enemy oEnemy;
        if (!mPickupEnemy && meState == State.Normal && GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.Ground, 0.5f, EnemySearchMode.PickupObject, 0, out DPos, out oEnemy) && oEnemy != null)
        {
            if (mbMoveAttack)
            {
                mbMoveAttack = false;
                mAnimator.SetFloat("MoveAttack", -1f);
            }

            mAnimator.runtimeAnimatorController = mPickupAnimatorController;
            if (mWeaponLeftGObj)
            {
                mWeaponLeftGObj.SetActive(false);
            }
            if (mWeaponRightGObj)
            {
                mWeaponRightGObj.SetActive(false);
            }
            mPickupEnemy = oEnemy;
            mPickupEnemy.SetPhysicsMode(false);
            mPickupEnemy.mRigidbody.isKinematic = true;
            mPickupEnemy.mbPickup = true;
            mPickupEnemy.mbFly = false;

            if (oEnemy.mMonsterData.meType != MonsterData.Type.MapObject)
            {
                mPickupEnemy.mAnimator.SetFloat("Down", 1f);
            }
        }
    }

    //던지다.
    void Throw()
    {
        // ChangeWeapon restores the slot controller and weapons. The enemy is then launched
        // forward 3 and down 0.5 with a 2 s hold, and takes a full-rate hit from the hero.
        ChangeWeapon(miWeapon);

        Vector3 Dir = GameManager.GetDirVector(transform.rotation, 3f);
        Dir.y = -0.5f;
        mPickupEnemy.SetPhysicsMode(true);
        mPickupEnemy.mbEndlessPhysics = false;
        mPickupEnemy.mbFly = true;
        mPickupEnemy.mfHoldMaxTime = 2f;
        mPickupEnemy.AddForce(Dir, ForceMode.Impulse);
        // Starts a 2 s countdown on a thrown bomb not already counting down; other objects are left alone.
        mPickupEnemy.BombCountdown(2);
        mPickupEnemy.Damage(this, 100, true);
        mPickupEnemy = null;
    }

    //기절
    public void Stun(float fTime)
    {
        // Stuns for fTime seconds. A carried enemy is dropped first, and the run and move-attack
        // animations are cleared so the stun pose shows.
        mfStunTime = fTime;
        meState = State.Stun;

        ReleasePickupEnemy();

        mAnimator.SetFloat("Run", -1f);
        mAnimator.SetFloat("MoveAttack", -1f);
        mbMoveAttack = false;
        mAnimator.SetFloat("Stun", 1f);
    }

    //넉백
    public void KnockBack(Vector3 StartPos, float fForce, float fTime)
    {
        // Pushes the ragdoll away from StartPos with force fForce plus 0.5 up. Update ends the
        // phase without a hold once the physics time passes fTime.
        mfKnockBackTime = fTime;
        SetPhysicsMode(true);

        Vector3 Dir = transform.position - StartPos;
        Dir.Normalize();
        Dir *= fForce;
        Dir.y += 0.5f;
        AddForce(Dir, ForceMode.Impulse);
    }

    //에어본
    public void Airbone(Vector3 StartPos, float fForceH, float fForceV)
    {
        // Like KnockBack, but with a caller-chosen vertical force and the default 2 s hold.
        SetPhysicsMode(true);

        Vector3 Dir = transform.position - StartPos;
        Dir.Normalize();
        Dir *= fForceH;
        Dir.y += fForceV;
        AddForce(Dir, ForceMode.Impulse);
    }

    //일정 기간의 대미지
    public void DamageOverTime(int iTotalDamage, float fTotalTime, float fDamageInterval)
    {
        // A longer running DOT is kept, but the interval and per-tick damage always take the new
        // values. The tick damage is the total over the tick count: 300 over 3 s at 0.5 s is 6
        // ticks of 50.
        if (mfDOTTime < fTotalTime)
        {
            mfDOTTime = fTotalTime;
        }
        mfDOTInterval = fDamageInterval;
        mfDOTIntervalTime = mfDOTInterval;

        int iDamageCount = (int)(fTotalTime / fDamageInterval);
        miDOTDamage = iTotalDamage / iDamageCount;
    }

    //슬로우
    public void Slow(float fSlowTime, float fSlowScale)
    {
        // Update applies the factor to the animator and movement speed until the time runs out.
        mfSlowTime = fSlowTime;
        mfSlowScale = fSlowScale;
    }

    /// <summary>
    /// Drops a carried enemy as a flying ragdoll with a 2 s hold and restores the weapons.
    /// </summary>
    public void ReleasePickupEnemy()
    {
        if (mPickupEnemy)
        {
            ChangeWeapon(miWeapon);

            mPickupEnemy.SetPhysicsMode(true);
            mPickupEnemy.mbEndlessPhysics = false;
            mPickupEnemy.mbFly = true;
            mPickupEnemy.mfHoldMaxTime = 2f;
            mPickupEnemy = null;
        }
    }

    /// <summary>
    /// Resumes every enemy and clears mbPlaySkill. Each SkillEventN and SetPhysicsMode(true) calls
    /// it.
    /// </summary>
    public void PlayEnemy()
    {
        mbPlaySkill = false;
        foreach (Enemy oEnemy in mEnemyList)
        {
            oEnemy.Play();
        }
    }

    /// <summary>
    /// Freezes every enemy and sets mbPlaySkill, which also locks input and pauses the time limit.
    /// </summary>
    public void StopEnemy()
    {
        mbPlaySkill = true;
        foreach (Enemy oEnemy in mEnemyList)
        {
            oEnemy.Stop();
        }
    }

    //잠시 멈추다.
    public void StopMotion(float fStopTime)
    {
        // Hit-stop: records the position and freezes the animator. Update holds the hero there and
        // restores speed 1 when the time ends.
        mStopPos = transform.position;
        mfStopMotionTime = fStopTime;
        mAnimator.speed = 0f;
    }

    //적을 잠시 멈추게 하다.
    public void StopMotionEnemy(float fStopTime)
    {
        // Forwards the same hit-stop to every listed enemy.
        foreach (Enemy oEnemy in mEnemyList)
        {
            oEnemy.StopMotion(fStopTime);
        }
    }
    
    //스킬
    void Skill()
    {
        // Starts the active skill. Enemies stay frozen until the animation's SkillEventN calls
        // PlayEnemy.
        GameManager.Instance.ZoomCamera(18f, 50f);
        GameManager.Instance.ShowSkillEffect(0.3f);
        StopEnemy();
        mAnimator.SetTrigger("Skill");
    }

    //적 목록 업데이트
    public void UpdateEnemyList()
    {
        // Rebuilds the enemy list from every Enemy in the scene, skipping disabled components and
        // dead enemies.
        mEnemyList.Clear();
        //적들을 얻어왔다
		Enemy[] Enemies = GameObject.FindObjectsOfType<Enemy>();
        foreach (Enemy oEnemy in Enemies)
        {
            //활성화 안된 넘 제낀다
            if (oEnemy.enabled == false)
                continue;
            //죽은 넘들은 리스트에서 뺀다
            if (oEnemy.mbDead == true)
                continue;
            //최종 리스트에 추가한다
            mEnemyList.Add(oEnemy);
        }
    }

    /// <summary>
    /// Input is refused while stunned, ragdolled or during a skill.
    /// </summary>
    public bool AbleInputControl()
    {
        if (meState == State.Stun || mbPhysics == true || mbPlaySkill == true)
        {
            return false;
        }

        return true;
    }

    public void PressMoveController()
    {
        if (AbleInputControl() == false)
        {
            return;
        }

        mbMoveControll = true;
    }

    public void ReleaseMoveController()
    {
        mbMoveControll = false;
    }

    /// <summary>
    /// Uses the skill only on the ground without a carry, and only with more than 70 SP, so 71
    /// works but 70 does not. Debug mode skips the cost.
    /// </summary>
    public void ClickSButton()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        AnimatorStateInfo oASInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
        if (meState != State.Jump && meState != State.JumpDown && mPickupEnemy == null && miSP > 70)
        {
            Skill();

            if (GameManager.Instance.mbDebug == false)
            {
                miSP -= 70;
            }
        }
    }

    //D버튼을 클릭하다.
    public void ClickDButton()
    {
        // Only records the request; Update decides whether the jump can happen.
        if (AbleInputControl() == false)
        {
            return;
        }

        if (mPickupEnemy == null)
        {
            mbJumpPressed = true;
        }
    }

    //C 버튼 클릭
    public void ClickCButton()
    {
        // Clears the run float so the roll trigger is not masked, then rolls only from Normal
        // without a carry.
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        mAnimator.SetFloat("Run", -1f);
        if (mPickupEnemy == null && meState == State.Normal)
        {
            Roll();
        }
    }

    //B버튼을 클릭하다.
    public void ClickBButton()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        AddAttack(ButtonType.B);
    }

    /// <summary>
    /// Starts timing a hold, which Update turns into a move attack after 0.2 s with a gun.
    /// </summary>
    public void PressAButton()
    {
        if (AbleInputControl() == false)
        {
            return;
        }

        mbPressAButton = true;
        mfPressAButtonTime = 0f;
    }

    /// <summary>
    /// Not gated by AbleInputControl, so releasing always ends the hold and the move attack.
    /// </summary>
    public void ReleaseAButton()
    {
        mbPressAButton = false;

        if (mbMoveAttack)
        {
            mbMoveAttack = false;
            mAnimator.SetFloat("MoveAttack", -1f);
        }
    }

    //A 버튼 클릭
    public void ClickAButton()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        AddAttack(ButtonType.A);
    }

    //P버튼을 클릭하다.
    public void ClickPButton()
    {
        if (AbleInputControl() == false)
        {
            return;
        }

        Pickup();
    }

    /// <summary>
    /// The weapon buttons switch directly to slots 0, 1 and 2 after the input check.
    /// </summary>
    public void ClickWeapon01Button()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        ChangeWeapon(0);
    }

    public void ClickWeapon02Button()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        ChangeWeapon(1);
    }

    public void ClickWeapon03Button()
    {
        mbJumpPressed = false;
        if (AbleInputControl() == false)
        {
            return;
        }

        ChangeWeapon(2);
    }

    //E 버튼을 클릭합니다.
    public void ClickEButton()
    {
        // Cycles the slots 0 → 1 → 2 → 0.
        if (AbleInputControl() == false)
        {
            return;
        }

        if (miWeapon == 2)
        {
            ChangeWeapon(0);
        }
        else
        {
            ChangeWeapon(miWeapon + 1);
        }
    }

    /// <summary>
    /// Sets every ragdoll body's kinematic flag, leaving the root body alone.
    /// </summary>
    public void SetRagdollKinematic(bool bkinematic)
    {
        foreach (Rigidbody oRigidbody in mRigidbodyList)
		{
			if (oRigidbody != mRigidbody)
				oRigidbody.isKinematic = bkinematic;
		}
    }
    
    /// <summary>
    /// Sets the trigger flag on every collider under the hero except the root capsule, so limbs
    /// collide only in physics mode.
    /// </summary>
    public void SetRagdollIsTrigger(bool bIsTrigger)
    {
        Collider[] oCArray = GetComponentsInChildren<Collider>();
        foreach (Collider oColl in oCArray)
        {
            if (oColl != mCollider)
            {
                oColl.isTrigger = bIsTrigger;
            }
        }
    }

    //애니메이션으로
    public void RagdollToAnim()
    {

        // Starts the blend from ragdoll back to animation. It saves each body part's world pose,
        // then moves the root to the pelvis at the raycast ground height. LateUpdate then fades
        // from the saved pose to the animated pose over 0.2 s.
        mbRagdollBlendToAnim = true;
        mfRagdollEndTime = Time.time;
        miAnimBlendCount = 0;
        mfAnimBlendTime = 0.2f;

        foreach (BodyPart oBodyPart in mBodyPartList)
        {
            oBodyPart.storedRotation = oBodyPart.transform.rotation;
            oBodyPart.storedPosition = oBodyPart.transform.position;
        }

        mRagdollHipPos = mPelvisTransform.position;

        Vector3 RagDollPosition = mPelvisTransform.position;
        float fMaxY = GameManager.GetRaycastMaxY(transform, RagDollPosition);
        RagDollPosition.y = fMaxY;
        transform.position = RagDollPosition;
    }

    //물리방식
    public void SetPhysicsMode(bool bPhysics)
    {
        // Switches between ragdoll and animator control.
        mbPhysics = bPhysics;

        // Entering: limbs become dynamic and solid, the animator stops, and the root becomes
        // kinematic with its collider off. The phase timers reset with a 2 s default hold, the
        // combo resets, and enemies resume.
        if (bPhysics == true)
        {
            SetRagdollKinematic(false);
            SetRagdollIsTrigger(false);
            mAnimator.enabled = false;
            mRigidbody.isKinematic = true;
            mCollider.enabled = false;
            mfPhysicsTime = 0f;
            mbHoldEnd = false;
            mfHoldTime = 0f;
            mfHoldMaxTime = 2f;
            ResetComboStep();
            PlayEnemy();
        }
        else
        {
            // Leaving: the reverse of entering, plus clearing any jump request and knockback, and
            // starting the blend back to animation.
            SetRagdollKinematic(true);
            SetRagdollIsTrigger(true);
            mAnimator.enabled = true;
            mRigidbody.isKinematic = false;
            mCollider.enabled = true;
            mbJumpPressed = false;
            mfKnockBackTime = 0f;
            RagdollToAnim();
        }
    }

    //초기화
    public void Init()
    {
        // Loads equipment and per-slot resources, computes stats, starts on slot 1 and leaves
        // physics mode.
        mAnimator = GetComponent<Animator>();

        for (int i = 0; i < mHeroData.miaEquipCode.Length; i++)
        {
            EquipItem(i, mHeroData.miaEquipCode[i]);
        }

        // One controller per weapon type. A type not listed here leaves that slot's controller
        // null.
        for (int i = 0; i < mHeroData.meWeaponTypeList.Length; i++)
        {
            if (mHeroData.meWeaponTypeList[i] == ItemType.Claw)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/Claw");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Dagger)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/Dagger");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.OneHandSword)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/OneHandSword");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.TwoHandSword)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/TwoHandSword");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Pistol)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/Pistol");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Rifle)
            {
                mRuntimeAnimatorControllerList[i] = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/Rifle");
            }

            // Loads the hand prefabs for the three equipped weapons, using the same left-hand rule
            // as EquipItem.
            Item item = mEquipItemList[i];
            if (item != null)
            {
                mRightWeaponPrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Weapon/" + item.mItemData.mIconRightWeapon);
                if (item.mItemData.mLeftWeapon == "1")
                {
                    mLeftWeaponPrefabList[i] = mRightWeaponPrefabList[i];
                }
                else if (item.mItemData.mLeftWeapon == "0")
                {
                    mLeftWeaponPrefabList[i] = null;
                }
                else
                {
                    mLeftWeaponPrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Weapon/" + item.mItemData.mLeftWeapon);
                }
            }
        }
    }

    //필드의 초기화
    public void InitField(Vector3 Pos)
    {
        // Binds the scene UI and body references and resets all runtime state. The UI objects are
        // found by absolute path.
        mPickupAnimatorController = Resources.Load<RuntimeAnimatorController>("Character/Prefab/Animator/Pickup");

        Camera oCamera = GameObject.Find("/UI Root/Camera").GetComponent<Camera>();
        UISprite oUISprite = GameObject.Find("/UI Root/FieldUI/MoveController").GetComponent<UISprite>();
        // The stick's world position is converted to screen pixels so it can be compared with
        // touch positions.
        Vector3 DPos = oCamera.WorldToScreenPoint(oUISprite.transform.position);
        mMoveControllerCenter.Set(DPos.x, DPos.y);

        mWeaponSelectGObjList = new GameObject[3];
        mWeaponSelectGObjList[0] = GameObject.Find("/UI Root/FieldUI/Weapon01Button/SelectSprite");
        mWeaponSelectGObjList[1] = GameObject.Find("/UI Root/FieldUI/Weapon02Button/SelectSprite");
        mWeaponSelectGObjList[2] = GameObject.Find("/UI Root/FieldUI/Weapon03Button/SelectSprite");

        mWeaponTimeLabelList = new UILabel[3];
        mWeaponTimeLabelList[0] = GameObject.Find("/UI Root/FieldUI/Weapon01Button/TimeLabel").GetComponent<UILabel>();
        mWeaponTimeLabelList[1] = GameObject.Find("/UI Root/FieldUI/Weapon02Button/TimeLabel").GetComponent<UILabel>();
        mWeaponTimeLabelList[2] = GameObject.Find("/UI Root/FieldUI/Weapon03Button/TimeLabel").GetComponent<UILabel>();

        mShadowGObj = Instantiate(GameManager.Instance.mShadowPrefab) as GameObject;

        for (int i = 0; i < mHeroData.meWeaponTypeList.Length; i++)
        {
            if (mHeroData.meWeaponTypeList[i] == ItemType.Claw)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/Claw");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Dagger)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/Dagger");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.OneHandSword)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/OneHandSword");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.TwoHandSword)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/TwoHandSword");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Pistol)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/Pistol");
            }
            else if (mHeroData.meWeaponTypeList[i] == ItemType.Rifle)
            {
                mEffectWavePrefabList[i] = Resources.Load<GameObject>("Character/Prefab/Hero/EffectWave/Rifle");
            }
        }

        mRigidbody = GetComponent<Rigidbody>();
        mCollider = GetComponent<Collider>();

        mLookRotation = Quaternion.Euler(0, 90, 0);
        transform.position = Pos;

        mPelvisTransform = null;

        // Every transform becomes a body part. The last one whose name contains "Pelvis" wins.
        Transform[] TArray = GetComponentsInChildren<Transform>();
        foreach (Transform t in TArray)
        {
            BodyPart oBodyPart = new BodyPart();
            oBodyPart.transform = t;
            mBodyPartList.Add(oBodyPart);

            if (t.name.Contains("Pelvis"))
            {
                mPelvisTransform = t;
            }
        }

        mRigidbodyList = GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            // Ragdoll masses are multiplied by 4 once per InitField call.
            oRigidbody.mass *= 4f;
        }

        CharacterJoint[] CJArray = GetComponentsInChildren<CharacterJoint>();
        foreach (CharacterJoint CJ in CJArray)
        {
            // Joint projection is switched on for every character joint.
            CJ.enableProjection = true;
        }

        mbAutoTarget = GameManager.Instance.mOptionData.mbAutoTarget;

        mbDead = false;
        mbMoveControll = false;

        meState = State.Normal;

        // All three weapon timers start full.
        SetWeaponTime(0, HP.MAX_WEAPON_TIME);
        SetWeaponTime(1, HP.MAX_WEAPON_TIME);
        SetWeaponTime(2, HP.MAX_WEAPON_TIME);

        mfDashLength = 0f;

        mComboDataList = new List<ComboData>();
        miComboStep = 0;
        mNextAttackStr = "None";
        mLastAttackStr = "None";
        mAutoComboData = null;

        mfLastAttackTime = 0f;
        mbJumpAttack = false;

        mbMoveAttack = false;

        mfStunTime = 0f;

        mfKnockBackTime = 0f;

        mfDOTTime = 0f;

        mfSlowTime = 0f;
        mfItemGainTime = 0f;

        mbPlaySkill = false;
        mfSkill3Time = 0f;
        mfSkill5Time = 0f;

        // Active skills come from the first three skill codes, one per weapon slot.
        maActiveSkillData = new SkillData[3];
        for (int i = 0; i < maActiveSkillData.Length; i++)
        {
            maActiveSkillData[i] = GameManager.Instance.mSkillTable.Get(mHeroData.miaSkillCode[i]);
        }

        mPickupEnemy = null;
        mbPressAButton = false;

        mbJumpPressed = false;

        mfStopMotionTime = 0;

        miHitCount = 0;
        mfItemGainRange = mHeroData.mfItemGainRange;
        // The magnet instant item triples the pickup range.
        if (GameManager.Instance.IsEquipInstantUseItem(ITEMCODE.MAGNET) == true)
        {
            mfItemGainRange *= 3f;
        }

        // CalcStatus replaces this with the level derived from experience.
        miLevel = 1;
        CalcStatus();

        ChangeWeapon(1);
        SetPhysicsMode(false);
    }

    /// <summary>
    /// Movement direction from the keyboard axes, normalized. In Infinity and DailyDungeon any
    /// touch overrides it: the touch nearest the stick centre steers when it is inside a 300 radius
    /// scaled by the ratio of Screen.width to DEF.SCREEN_WIDTH, and is otherwise treated as no
    /// movement.
    /// </summary>
    Vector3 GetMoveControlDPos()
    {
        float dx = Input.GetAxis("Horizontal");
        float dz = Input.GetAxis("Vertical");
        Vector3 DPos = new Vector3(dx, 0f, dz);
        DPos.Normalize();

        if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity || GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
        {
            if (Input.touchCount > 0)
            {
                Input.multiTouchEnabled = true;
                
                Vector2 Dir2D = Input.GetTouch(0).position - mMoveControllerCenter;
                float fMoveTouchDistance = Dir2D.magnitude;

                for (int i = 0; i < Input.touchCount; i++)
                {
                    Vector2 T2D = Input.GetTouch(i).position - mMoveControllerCenter;
                    if (T2D.magnitude < fMoveTouchDistance)
                    {
                        Dir2D = T2D;
                        fMoveTouchDistance = T2D.magnitude;
                    }
                }

                float fMinDistance = 300f / (DEF.SCREEN_WIDTH / Screen.width);
                if (fMoveTouchDistance < fMinDistance)
                {
                    Dir2D.Normalize();
                    DPos.Set(Dir2D.x, 0f, Dir2D.y);
                }
                else
                {
                    DPos.Set(0f, 0f, 0f);
                }
            }
        }

        return DPos;
    }
	
    /// <summary>
    /// Calls Recovery every 5 s, starting 5 s after Start.
    /// </summary>
    void Start()
    {
        InvokeRepeating("Recovery", 5f, 5f);
    }

    /// <summary>
    /// The shadow is not a child of the hero, so it has to be destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (mShadowGObj)
        {
            Destroy(mShadowGObj);
        }
    }

    /// <summary>
    /// Applies the periodic HP and SP recovery, clamped by AddHP and AddSP.
    /// </summary>
    void Recovery()
    {
        AddHP(miOptRecoveryHP);
        AddSP(miOptRecoverySP);
    }

    /// <summary>
    /// Moves one frame along the dash, never past the remaining length. For example, at 8 units per
    /// second and a 0.02 s frame the step is 0.16; with 0.1 left, it moves 0.1 and ends the dash.
    /// </summary>
    void MoveDashVector()
    {
        Vector3 Dir = mDashVector * Time.smoothDeltaTime;
        if (mfDashLength < Dir.magnitude)
        {
            Dir.Normalize();
            Dir *= mfDashLength;
            transform.position += Dir;
            mfDashLength = 0f;
        }
        else
        {
            transform.position += Dir;
            mfDashLength -= Dir.magnitude;
        }
    }

    /// <summary>
    /// Per-frame logic, run in this order: fall reset, hit-stop, death, timers, physics recovery or
    /// the state machine, weapon timers, queued attacks and skill motion. The early returns mean
    /// hit-stop and death freeze everything after them.
    /// </summary>
    void Update()
    {
        // Falling below y -3 puts the hero back at the world origin.
        if (transform.position.y < -3f)
        {
            transform.position = Vector3.zero;
        }

        //잠시 멈추다.
        if (mfStopMotionTime > 0f)
        {
            transform.position = mStopPos;
            transform.rotation = mLookRotation;
            ResetWeaponTransform();

            mfStopMotionTime -= Time.smoothDeltaTime;
            if (mfStopMotionTime <= 0f)
            {
                mfStopMotionTime = 0f;
                mAnimator.speed = 1f;
            }
            return;
        }

        if (mbDead)
        {
            transform.rotation = mLookRotation;
            ResetWeaponTransform();
            return;
        }

        // Occur options age only while alive and not in hit-stop.
        ApplyOccurItemOption();

        //죽게 진행하다.
        if (miHP <= 0 || GameManager.Instance.mfTimeLimit < 0)
        {
            // Dying drops a carried enemy as a ragdoll.
            if (mPickupEnemy)
            {
                mPickupEnemy.SetPhysicsMode(true);
                mPickupEnemy.mbFly = true;
            }

            meState = State.Dead;
            StopEnemy();
            mfHoldTime = 0f;
            ChangeWeapon(miWeapon);
            mAnimator.SetFloat("Run", -1f);
            mAnimator.SetTrigger("Dead");

            mbDead = true;

            // The relay battle item is consumed and the handover is left to GameManager. Without
            // it, timed modes show the fail popup after 3 s.
            if (GameManager.Instance.IsEquipInstantUseItem(ITEMCODE.RELAY_BATTLE) == true)
            {
                GameManager.Instance.UseInstantUseItem(ITEMCODE.RELAY_BATTLE);
                GameManager.Instance.RelayBattle();
            }
            else
            {
                if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity)
                {
                    GameManager.Instance.ShowResultPopup(GameManager.FieldResult.GameOver, 3f);
                }
                else if (GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
                {
                    GameManager.Instance.ShowResultPopup(GameManager.FieldResult.DailyDungeonFail, 3f);
                }
            }
            return;
        }

        if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity || GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
        {
            //플레이 시간 증가
            GameManager.Instance.mfPlayTime += Time.smoothDeltaTime;

            //영역에 제한시간이 있는 모드
            // The limit stops with the result: a cleared daily dungeon must not time out into a fail.
            if (mbPlaySkill == false && GameManager.Instance.meFieldResult == GameManager.FieldResult.Playing)
            {
                GameManager.Instance.mfTimeLimit -= Time.smoothDeltaTime;
            }
        }

        //DOT 손상
        if (mfDOTTime > 0f)
        {
            // DOT ticks at each interval while time remains, through DamageDirect at scale 1.
            mfDOTTime -= Time.smoothDeltaTime;
            mfDOTIntervalTime -= Time.smoothDeltaTime;
            if (mfDOTIntervalTime <= 0f)
            {
                mfDOTIntervalTime = mfDOTInterval;
                DamageDirect(miDOTDamage, 1f);
            }
        }

        //슬로우
        if (mfSlowTime > 0)
        {
            // The animator speed returns to 1 when the slow ends.
            mfSlowTime -= Time.smoothDeltaTime;
            if (mfSlowTime <= 0)
            {
                mAnimator.speed = 1f;
            }
            else
            {
                mAnimator.speed = mfSlowScale;
            }
        }

        if (mbPhysics == true)
        {
            mfPhysicsTime += Time.smoothDeltaTime;

            // In the hold phase the ragdoll stays down until mfHoldMaxTime, then control returns.
            if (mbHoldEnd == true)
            {
                mfHoldTime += Time.smoothDeltaTime;
                if (mfHoldTime > mfHoldMaxTime)
                {
                    SetPhysicsMode(false);
                }
            }
            else
            {
                Vector3 Pos = mPelvisTransform.position;
                float fMaxY = GameManager.GetRaycastMaxY(transform, Pos);

                // The hold starts once the pelvis is within 0.2 of the ground after 0.5 s, or
                // after 5 s regardless. A finished knockback starts a zero-length hold, so it ends
                // on the next frame.
                if (mfPhysicsTime > 0.5f && Pos.y - fMaxY < 0.2f)
                {
                    mbHoldEnd = true;
                    mfHoldTime = 0f;
                }

                if (mfPhysicsTime > 5f)
                {
                    mbHoldEnd = true;
                    mfHoldTime = 0f;
                }

                if (mfKnockBackTime > 0f && mfPhysicsTime > mfKnockBackTime)
                {
                    mbHoldEnd = true;
                    mfHoldTime = 0f;
                    mfHoldMaxTime = 0f;
                }
            }
        }
        else
        {
            Vector3 DPos = Vector3.zero;

            transform.rotation = mLookRotation;

            ResetWeaponTransform();

            AnimatorStateInfo oASInfo = mAnimator.GetCurrentAnimatorStateInfo(0);
            if (mbPlaySkill == false)
            {
                if (mbInput == true)
                {
                    DPos = GetMoveControlDPos();
                }

                // Walking only happens in idle, run or moveattack states. A move attack walks at
                // half speed without turning. A normal run turns toward the stick at 3 units per
                // second, scaled while slowed.
                if (meState == State.Normal)
                {
                    if (oASInfo.IsName("idle") == true || oASInfo.IsName("run") == true || oASInfo.IsName("moveattack") == true)
                    {
                        if (DPos.magnitude > 0f)
                        {
                            float fMoveSpeed = 3f;
                            if (mfSlowTime > 0f)
                            {
                                fMoveSpeed *= mfSlowScale;
                            }

                            if (mbMoveAttack)
                            {
                                mAnimator.SetFloat("Run", -1f);
                                if (oASInfo.IsName("moveattack") == false)
                                {
                                    mAnimator.CrossFade("moveattack", 0f);
                                }
                                mAnimator.SetFloat("MoveAttack", 1f);
                                transform.position += DPos * Time.smoothDeltaTime * fMoveSpeed / 2f;
                            }
                            else
                            {
                                if (oASInfo.IsName("run") == false)
                                {
                                    mAnimator.CrossFade("run", 0f);
                                }
                                mAnimator.SetFloat("Run", 1f);
                                SetLookRotation(DPos);
                                transform.position += DPos * Time.smoothDeltaTime * fMoveSpeed;
                            }
                        }
                        else
                        {
                            if (mbMoveAttack)
                            {
                                mAnimator.SetFloat("Run", -1f);
                                if (oASInfo.IsName("moveattack") == false)
                                {
                                    mAnimator.CrossFade("moveattack", 0f);
                                }
                                mAnimator.SetFloat("MoveAttack", 1f);
                            }
                            else
                            {
                                mAnimator.SetFloat("Run", -1f);
                            }
                        }
                    }
                    // Moves along any lunge set by AddHit.
                    if (mfDashLength > 0f)
                    {
                        MoveDashVector();
                    }
                }
                else if (meState == State.Roll)
                {
                    if (mfDashLength > 0f)
                    {
                        MoveDashVector();
                    }

                    // Roll and Dash end when their distance is spent and the animator has returned
                    // to idle.
                    if (mfDashLength <= 0 && oASInfo.IsName("idle") == true)
                    {
                        meState = State.Normal;
                    }
                }
                else if (meState == State.Dash)
                {
                    if (mfDashLength > 0f)
                    {
                        MoveDashVector();
                    }

                    if (mfDashLength <= 0 && oASInfo.IsName("idle") == true)
                    {
                        meState = State.Normal;
                    }
                }
                else if (meState == State.Jump)
                {
                    // Air control at 3 units per second, plus any air-attack dash applied without
                    // the MoveDashVector clamp.
                    if (DPos.magnitude > 0f)
                    {
                        SetLookRotation(DPos);
                        transform.position += DPos * Time.smoothDeltaTime * 3f;
                    }
                    else
                    {
                        transform.rotation = mLookRotation;
                    }

                    if (mfDashLength > 0f)
                    {
                        transform.position += mDashVector * Time.smoothDeltaTime;
                        mfDashLength -= mDashVector.magnitude * Time.smoothDeltaTime;
                    }

                    // Landing is checked only while falling: within 0.1 of the raycast ground, the
                    // hero snaps down and returns to Normal.
                    if (mRigidbody.velocity.y < 0)
                    {
                        Vector3 Pos = transform.position;
                        float fMaxY = GameManager.GetRaycastMaxY(transform, Pos);
                        if (transform.position.y - fMaxY < 0.1f)
                        {
                            Pos.y = fMaxY;
                            transform.position = Pos;
                            meState = State.Normal;
                            mAnimator.SetTrigger("Idle");
                        }
                    }

                    // Air-attack hover pins the hero to mStopPos for 0.2 s, then hands it back to
                    // gravity.
                    if (mbJumpAttack)
                    {
                        transform.position = mStopPos;
                        mfJumpAttackHoldTime -= Time.smoothDeltaTime;
                        if (mfJumpAttackHoldTime < 0f)
                        {
                            mRigidbody.isKinematic = false;
                            mbJumpAttack = false;
                        }
                    }
                }
                else if (meState == State.JumpDown)
                {
                    // Dives only while the "jattack4" state plays. Reaching the landing height
                    // triggers a 1 unit all-around launching hit and ends the timer. On timeout
                    // the hero snaps to that height and returns to Normal.
                    mfJumpDownTime -= Time.smoothDeltaTime;
                    if (mfJumpDownTime > 0f)
                    {
                        if (oASInfo.IsName("jattack4") == true)
                        {
                            if (transform.position.y > mfJumpDownGroundY)
                            {
                                transform.position += mJumpDownVector * Time.smoothDeltaTime;
                                SetLookRotation(mJumpDownVector);
                            }
                            else
                            {
                                Vector3 Pos = transform.position;
                                Pos.y = mfJumpDownGroundY;
                                transform.position = Pos;
                                mAHP.mfDistanceRange = 1f;
                                mAHP.mfAngleRange = 180;
                                mAHP.mfForce = 0.1f;
                                mAHP.mfForceY = 1.5f;
                                mAHP.mfPhysicsTime = 0f;
                                mAHP.mfDamageMove = 0;
                                mAHP.mfHeroMove = 0;
                                mAHP.mbFinalEffect = false;
                                AddHit(mAHP);
                                mfJumpDownTime = 0f;
                                GameManager.Instance.ShakeCamera(0.04f, 0.02f);
                            }
                        }
                    }
                    else
                    {
                        Vector3 Pos = transform.position;
                        Pos.y = mfJumpDownGroundY;
                        transform.position = Pos;
                        mRigidbody.isKinematic = false;
                        meState = State.Normal;
                    }
                }
                else if (meState == State.Stun)
                {
                    // Clears the stun pose and returns to Normal when the timer ends.
                    mfStunTime -= Time.smoothDeltaTime;
                    if (mfStunTime <= 0f)
                    {
                        mAnimator.SetFloat("Stun", -1f);
                        meState = State.Normal;
                    }
                }

                // Walks off ledges: when the ground under the pelvis is more than 0.5 below the
                // root, the hero starts falling.
                if (meState == State.Normal || meState == State.Roll || meState == State.Dash)
                {
                    float fMaxY = GameManager.GetRaycastMaxY(transform, mPelvisTransform.position);
                    if (fMaxY - transform.position.y < -0.5f)
                    {
                        Jump(false, 0f);
                    }
                }
            }

            //전투 필드에 제한시간이 있는 모드
            if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity || GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
            {
                // The active weapon drains and the others refill at one second per second, clamped
                // to 0..HP.MAX_WEAPON_TIME. The labels show whole seconds, rounded down.
                for (int i = 0; i < 3; i++)
                {
                    if (i == miWeapon)
                    {
                        AddWeaponTime(i, -Time.smoothDeltaTime);
                        if (GetWeaponTime(i) < 0)
                        {
                            SetWeaponTime(i, 0f);
                        }
                    }
                    else
                    {
                        AddWeaponTime(i, Time.smoothDeltaTime);
                        if (GetWeaponTime(i) > HP.MAX_WEAPON_TIME)
                        {
                            SetWeaponTime(i, HP.MAX_WEAPON_TIME);
                        }
                    }

                    int iWeaponTime = Mathf.FloorToInt(GetWeaponTime(i));
                    mWeaponTimeLabelList[i].text = iWeaponTime.ToString();
                }

                // An empty weapon forces a switch to the next slot, but only from idle or run, so
                // a running attack is not cut.
                if (GetWeaponTime(miWeapon) == 0)
                {
                    if (oASInfo.IsName("idle") == true || oASInfo.IsName("run") == true)
                    {
                        if (miWeapon == 2)
                        {
                            ChangeWeapon(0);
                        }
                        else
                        {
                            ChangeWeapon(miWeapon + 1);
                        }
                        ReleasePickupEnemy();
                        ResetComboStep();
                    }
                }
            }

            // Fires the queued step once AttackEvent has opened the window, turning toward the
            // nearest enemy by angle, or toward the stick when auto-target is off.
            if (mNextAttackStr != "None" && mbPlaySkill == false && mbNextAttack == true)
            {
                mbNextAttack = false;

                Vector3 EnemyDPos;
                Enemy oEnemy;
                if (GetEnemyDPos(GetEnemyDPosType.All, GetEnemyDPosFlyType.All, mfEnemyDetectRange, EnemySearchMode.MinAngle, 0, out EnemyDPos, out oEnemy))
                {
                    EnemyDPos.y = 0f;
                    if (mbAutoTarget)
                    {
                        SetLookRotation(EnemyDPos);
                    }
                    else
                    {
                        DPos = GetMoveControlDPos();
                        SetLookRotation(DPos);
                    }
                }

                if (miComboStep == 0)
                {
                    mComboString = "";
                }
                mComboString += mNextAttackButtonStr;

                mAnimator.SetTrigger(mNextAttackStr);

                mLastComboStepData = mNextComboStepData;

                mLastAttackStr = mNextAttackStr;
                mfLastAttackTime = Time.time;
                
                mNextComboStepData = null;
                mNextAttackStr = "None";

                if (mLastAttackStr == "JAttack4")
                {
                    JumpDown();
                }

                miComboStep++;
                // The step count wraps after ComboData.MAXCOMBO_COUNT steps, so the next press
                // starts a fresh combo.
                if (miComboStep > ComboData.MAXCOMBO_COUNT - 1)
                {
                    ResetComboStep();
                }

                // An empty weapon at this point switches slots immediately.
                if (GetWeaponTime(miWeapon) == 0)
                {
                    if (miWeapon == 2)
                    {
                        ChangeWeapon(0);
                    }
                    else
                    {
                        ChangeWeapon(miWeapon + 1);
                    }
                    ReleasePickupEnemy();
                    ResetComboStep();
                }
            }

            if (mbPressAButton)
            {
                mfPressAButtonTime += Time.smoothDeltaTime;
                // The move attack needs a hold of over 0.2 s, no carry, a pistol or rifle and any
                // SP left. Variant 2 shots spend that SP.
                if (mPickupEnemy == null && mfPressAButtonTime > 0.2f && (mHeroData.meWeaponTypeList[miWeapon] == ItemType.Pistol || mHeroData.meWeaponTypeList[miWeapon] == ItemType.Rifle) && miSP > 0)
                {
                    mbMoveAttack = true;
                }
                else
                {
                    mbMoveAttack = false;
                }

                if (GetWeaponTime(miWeapon) == 0)
                {
                    if (miWeapon == 2)
                    {
                        ChangeWeapon(0);
                    }
                    else
                    {
                        ChangeWeapon(miWeapon + 1);
                    }
                    ResetComboStep();
                    mbMoveAttack = false;
                    mbPressAButton = false;
                }
            }

            if (mbJumpPressed == true)
            {
                // A jump request made while already in the jump state is dropped. From idle or run
                // it jumps at once; otherwise it waits for an open attack window and cancels the
                // combo.
                if (oASInfo.IsName("jump") == true)
                {
                    mbJumpPressed = false;
                }
                else
                {
                    bool bJump = false;

                    if (oASInfo.IsName("idle") == true || oASInfo.IsName("run") == true)
                    {
                        bJump = true;
                    }
                    else
                    {
                        if (mbNextAttack == true)
                        {
                            mbNextAttack = false;
                            bJump = true;
                        }
                    }

                    if (bJump)
                    {
                        mbJumpPressed = false;
                        ResetComboStep();
                        RemoveForce();
                        Jump(true, 5f);
                    }
                }
            }

            //픽업의 적
            if (mPickupEnemy)
            {
                // The carried enemy follows 1 unit above the hero with the same facing.
                mPickupEnemy.transform.position = transform.position + new Vector3(0, 1f, 0);
                mPickupEnemy.transform.rotation = transform.rotation;
            }

            if (mfSkill3Time > 0f)
            {
                mfSkill3Time -= Time.smoothDeltaTime;
                Vector3 Dir = GameManager.GetDirVector(transform.rotation, 4f);
                transform.position += Dir * Time.smoothDeltaTime;
                if (mfSkill3Time <= 0f)
                {
                    mAnimator.SetFloat("Skillb", -1f);
                }
            }

            // Captured enemies orbit the hero. The pelvis and the chosen body are placed 1 unit
            // out horizontally, raised 1.5 per second, and rotated by an angle that grows as the 2
            // s run down. Every enemy takes a hit each time the accumulator passes 0.2 s.
            if (mfSkill5Time > 0f)
            {
                mfSkill5Time -= Time.smoothDeltaTime;
                mfSkill5DamageTime += Time.smoothDeltaTime;

                int iATKRate = GetCurActiveSkillATKRate();

                for (int i = 0; i < mSkill5EnemyList.Count; i++)
                {
                    Enemy oEnemy = mSkill5EnemyList[i];
                    if (oEnemy == null)
                    {
                        continue;
                    }

                    // Child rigidbodies are fetched again each frame. miRBIndexList[i] assumes the
                    // same order as when SkillEvent5 chose the index.
                    Rigidbody[] Rigidbodies = oEnemy.gameObject.GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody oRigidbody in Rigidbodies)
                    {
                        if (oRigidbody.transform == oEnemy.mPelvisTransform || oRigidbody == Rigidbodies[miRBIndexList[i]])
                        {
                            DPos = oRigidbody.transform.position - transform.position;
                            float fYValue = DPos.y;
                            DPos.y = 0f;
                            DPos.Normalize();
                            DPos *= 1f;
                            DPos.y = fYValue + 1.5f * Time.smoothDeltaTime;
                            Quaternion DQ = new Quaternion();
                            DQ = Quaternion.Euler(0, 180 * (2f - mfSkill5Time) * Time.smoothDeltaTime, 0);
                            DPos = DQ * DPos;
                            oRigidbody.velocity = Vector3.zero;
                            oRigidbody.transform.position = transform.position + DPos;
                        }
                    }

                    if (mfSkill5DamageTime > 0.2f)
                    {
                        oEnemy.Damage(this, iATKRate, false);
                        PlayEffectWave(EffectWave.Type.Attack01);
                        PlayEffectWave(EffectWave.Type.Hit);
                    }

                    // On the last frame, endless physics is cleared so the enemies can recover.
                    if (mfSkill5Time <= 0f)
                    {
                        oEnemy.mbEndlessPhysics = false;
                    }
                }

                // Subtracting 0.2 instead of zeroing keeps the long-run rate at one hit per 0.2 s
                // even with uneven frames.
                if (mfSkill5DamageTime > 0.2f )
                {
                    mfSkill5DamageTime -= 0.2f;
                }
            }
        }
    }

    //업데이트 후에 호출하는
    void LateUpdate()
    {
        if (mbInput)
        {
            if (Input.GetKeyDown(KeyCode.P))//A
            {
                PressAButton();
                ClickAButton();
            }
            else if (Input.GetKeyUp(KeyCode.P))//A
            {
                ReleaseAButton();
            }
            else if (Input.GetKeyDown(KeyCode.O))//B
            {
                ClickBButton();
            }
            else if (Input.GetKeyDown(KeyCode.L))//C
            {
                ClickCButton();
            }
            else if (Input.GetKeyDown(KeyCode.K))//D
            {
                ClickDButton();
            }
            else if (Input.GetKeyDown(KeyCode.J))//S
            {
                ClickSButton();
            }
            else if (Input.GetKeyDown(KeyCode.I))//E
            {
                ClickEButton();
            }
            else if (Input.GetKeyDown(KeyCode.Space))//P
            {
                ClickPButton();
            }
        }

        // Blends the body from the stored ragdoll pose toward the animated pose. Only the pelvis
        // blends position; other parts blend rotation only, and the root is skipped.
        if (mbRagdollBlendToAnim)
        {
            if (miAnimBlendCount == 0)
            {
                float fMaxDist = 0f;
                foreach (BodyPart oBodyPart in mBodyPartList)
                {
                    Vector3 Dist = oBodyPart.transform.position - oBodyPart.storedPosition;
                    if (Dist.magnitude > fMaxDist)
                    {
                        fMaxDist = Dist.magnitude;
                    }
                }
            }

            // The weight starts at 1 and falls to 0 over mfAnimBlendTime. For example, 0.1 s into
            // a 0.2 s blend the weight is 0.5; at 0 the blend ends.
            float fLerpAmount = 1f - (Time.time - mfRagdollEndTime) / mfAnimBlendTime;
            fLerpAmount = Mathf.Clamp01(fLerpAmount);

            foreach (BodyPart oBodyPart in mBodyPartList)
            {
                if (oBodyPart.transform != transform)
                {
                    if (oBodyPart.transform == mPelvisTransform)
                    {
                        oBodyPart.transform.position = Vector3.Lerp(oBodyPart.transform.position, oBodyPart.storedPosition, fLerpAmount);
                    }
                    oBodyPart.transform.rotation = Quaternion.Slerp(oBodyPart.transform.rotation, oBodyPart.storedRotation, fLerpAmount);
                }
            }
            if (fLerpAmount == 0)
            {
                mbRagdollBlendToAnim = false;
                return;
            }

            miAnimBlendCount++;
        }

        // The shadow sits 0.05 above the ground under the pelvis. Its alpha is 0.4 on the ground
        // and falls by 1/6 per unit of height: 1.2 high gives 0.2, and 2.4 or more gives 0.
        Vector3 ShadowPos = mPelvisTransform.position;
        float fMaxY = GameManager.GetRaycastMaxY(transform, ShadowPos);
		float fValue = 0.4f - (ShadowPos.y - fMaxY) / 6f;
		if (fValue < 0f)
		{
			fValue = 0f;
		}
		ShadowPos.y = fMaxY + 0.05f;
        mShadowGObj.transform.position = ShadowPos;
        // Renderer.material gives this renderer its own material instance, so the alpha change
        // affects only this shadow.
        MeshRenderer ShadowMRenderer = mShadowGObj.GetComponent<MeshRenderer>();
		ShadowMRenderer.material.color = new Color(0f, 0f, 0f, fValue);
    }

    /// <summary>
    /// One transform with the world pose saved when the blend from ragdoll to animation starts.
    /// </summary>
    protected class BodyPart
    {
        public Transform transform;
        public Vector3 storedPosition;
        public Quaternion storedRotation;
    }

    /// <summary>
    /// Hit settings: reach, cone half-angle in degrees, splash radius around a gun target,
    /// horizontal and upward impulse, hold time, the distance the target is shoved, the hero's
    /// lunge, and whether a combo final effect applies.
    /// </summary>
    protected class AddHitParam
    {
        public float mfDistanceRange;
        public float mfAngleRange;
        public float mfSplashAttackRange;
        public float mfForce;
        public float mfForceY;
        public float mfPhysicsTime;
        public float mfDamageMove;
        public float mfHeroMove;
        public bool mbFinalEffect;
    }

    /// <summary>
    /// Movement states for Update's state machine. Dead is set once and never left in this file.
    /// </summary>
    public enum State
    {
        Normal = 1,
        Dash = 2,
        Roll = 3,
        Jump = 4,
        JumpDown = 5,
        Stun = 6,
        Dead = 7
    }

    /// <summary>
    /// Search modes passed to GetEnemyDPos: auto-facing uses MinAngle, hits and dashes use
    /// MinDistance, and pickup uses PickupObject.
    /// </summary>
    public enum EnemySearchMode
    {
        MinAngle = 1,
        MinDistance = 2,
        PickupObject = 3
    }

    /// <summary>
    /// Filters passed to GetEnemyDPos. In this file air attacks pass Physics and ground attacks
    /// pass All.
    /// </summary>
    protected enum GetEnemyDPosType
    {
        Animation = 1,
        Physics = 2,
        All = 4
    }

    /// <summary>
    /// Filters passed to GetEnemyDPos. Air attacks pass Fly, ground attacks, dashes and pickups
    /// pass Ground, and auto-facing passes All.
    /// </summary>
    protected enum GetEnemyDPosFlyType
    {
        Fly = 1,
        Ground = 2,
        All = 3
    }
}
