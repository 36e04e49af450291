/*
 * Drives one enemy on the battle field, either a monster built from ragdoll bones or a map object
 * that has a single rigidbody of its own, such as a bomb. SetMonsterData must run before Init,
 * because Init reads mMonsterData; CalStatus reads meGrade, which Init sets. Each frame, Update
 * either freezes the pose, counts down a bomb, casts skills or chases and attacks the hero along a
 * NavMesh path, and it switches between animation mode and physics mode through SetPhysicsMode.
 * Animation events deal the actual hits, Stop and Play freeze and restore the pose and velocities,
 * and LateUpdate blends the ragdoll back into animation and places the shadow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Seconds into the hold phase after which Update clears mbFly, so a thrown body stops counting
    /// as flying once it has rested this long.
    /// </summary>
    public const float FLYDOWN_TIME = 0.5f;	// 물체가 날라가다 끝나가는 시간

    protected GameObject mLeftHandGObj;					// 왼손 오브젝트
    protected GameObject mRightHandGObj;				// 오른손 오브젝트
    protected GameObject mWeaponLeftGObj;               // 왼손 무기 오브젝트
    protected GameObject mWeaponRightGObj;              // 오른손 무기 오브젝트
    protected GameObject mShadowGObj;					// 그림자
    public EnemyGrade meGrade;							// 등급
    /// <summary>
    /// Once true, Update returns at its first check, so a dead enemy gets no further AI, countdown
    /// or physics handling from this script.
    /// </summary>
    public bool mbDead;

    /// <summary>
    /// When false, Update writes every stored body-part transform back each frame and skips
    /// everything else until Play sets it true again.
    /// </summary>
    protected bool mbPlay;								// 정지 여부
    protected Quaternion mStopRotation;					// 정지시 회전
    protected Quaternion mLookRotation;					// 바라본 회전

    public bool mbPhysics;								// 물리 모드인지?
    /// <summary>
    /// Seconds since SetPhysicsMode(true) last reset it; Update compares it with 0.05, 0.15 and 6
    /// seconds to decide when the body has come to rest.
    /// </summary>
    public float mfPhysicsTime;
    public Animator mAnimator;                          // 본체의 에니메이터 컴포넌트
    public Rigidbody mRigidbody;						// 본체의 강체 컴포넌트
    public Rigidbody[] mRigidbodyList;                  // 강체 리스트
    /// <summary>
    /// Parallel to mRigidbodyList by index: entry i holds the base mass and the saved velocities of
    /// rigidbody i, so both arrays must always have the same length and order.
    /// </summary>
    protected RigidbodyData[] mRigidbodyDataList;       // 강체 데이타 리스트
    public Collider mCollider;                          // 콜라이더 컴포넌트
    public Transform mPelvisTransform;                  // 로그돌 사용시 다시 애니메이션으로 블랜드하는데 쓰이는 변수
    protected bool mbRagdollBlendToAnim;                // 로그돌 상태에서 애니메이션 모드로 변환시작했는지?
    /// <summary>
    /// Time.time when RagdollToAnim started the blend; LateUpdate measures the elapsed blend time
    /// from it.
    /// </summary>
    protected float mfRagdollEndTime;                   // 로그돌 상태에서 애니메이션 모드로 변환 시작 시간
    /// <summary>
    /// Zero on the first LateUpdate of a blend and incremented each blended frame after that.
    /// </summary>
    protected int miAnimBlendCount;                     // 로그돌 상태에서 애니메이션 모드로 변환한 프레임 수
    protected float mfAnimBlendTime;                    // 로그돌 상태에서 애니메이션 모드로 변환 보간시간
    protected Vector3 mRagdollHipPos;                   // 로그돌 상태의 골반 위치
    public MonsterData mMonsterData;
    public int miLevel;
    public int miEXP;
    public int miHP;                                    // 몬스터 HP
    public int miMaxHP;
    public int miATK;                                   // 몬스터 공격력
    public int miDEF;                                   // 몬스터 방어력
    public int miCritical;                              // 크리티컬 확률
    public int miCDamage;                               // 크리티컬 데미지
    public float mfMoveSpeed;                           // 이동속도
    public bool mbFly;                                  // 날라가는중인지?
    public bool mbEndlessPhysics;                       // 무한 물리모드
    /// <summary>
    /// Set by Update once the physics body is judged to be resting; from then on mfHoldTime counts
    /// up until the body returns to animation mode.
    /// </summary>
    public bool mbHoldEnd;                              // 물리가 끝나서 대기모드인지?
    public float mfHoldTime;                            // 대기모드 시간
    /// <summary>
    /// Not set anywhere in this class; when mfHoldTime passes it, Update calls
    /// SetPhysicsMode(false).
    /// </summary>
    public float mfHoldMaxTime;                         // 최대 대기모드 시간
    /// <summary>
    /// While set, an animated monster turns to the hero's facing plus 90 degrees, and a collision
    /// that it takes while also flying sets off an explosion in OnCollisionEnter.
    /// </summary>
    public bool mbPickup;                               // 들려 올라가는 중인지
    /// <summary>
    /// Computed once in Init as collider height minus pelvis world Y.
    /// </summary>
    public float mfGaugePosY;                           // HPGauge Y위치

    protected Gauge mHPGauge;                           // HP 게이지 오브젝트
    protected float mfAliveTime;                        // 몬스터 생존시간
    /// <summary>
    /// Countdown to the next NavMesh path query: 1 second after Init, then every 0.2 seconds.
    /// </summary>
    protected float mfCalcPathTime;                     // 길 경로 구하는 시간
    protected NavMeshPath mTargetPath;                  // 타겟팅중인 길
    /// <summary>
    /// Counts down in Update; a new attack only starts once it is at or below zero, and each attack
    /// or hit sets it back to mMonsterData.mfATKInterval.
    /// </summary>
    protected float mfATKIntervalTime;                  // 공격 간격
    protected bool mbAttack;                            // 공격중인지?
    /// <summary>
    /// Wind-up before the "Attack1" trigger, chosen as 1 or 0.2 seconds when the attack starts.
    /// </summary>
    protected float mfAttackDelay;                      // 공격 대기 시간
    protected SkinnedMeshRenderer mSMRenderer;          // 맞았을때 붉게 변하기 위한 렌더러
    /// <summary>
    /// Seconds left showing mDamageColor; DamageDirect sets it to 0.1 and Update counts it down.
    /// </summary>
    protected float mfDamageColorTime;                  // 붉게 변하는 시간
    protected Color mDamageColor;                       // 맞았을때 붉은 색상
    public bool mbPlaySkill;                            // 스킬 발동중인지
    protected EnemySkillData mCurEnemySkillData;        // 사용중인 스킬 정보
    protected float mfSkillCastTime;                    // 스킬 준비 시간
    protected Quaternion mCastLookRotation;             // 스킬 조준 회전
    protected Gauge mSkillCastGauge;                    // 스킬 게이지 오브젝트
    protected GameObject mSkillDamageAreaGObj;          // 스킬 데미지 영역 프리팹 오브젝트
    protected string mSkillTrigger;                     // 스킬 트리거
    protected string mSkillAniTransition;               // 스킬 에니메이션 Transition
    protected string mSkillAniState;                    // 스킬 에니메이션 State
    /// <summary>
    /// One-second timer in CheckFireSkill; the frame on which it runs out is the only frame on
    /// which ProbabilityPerSec conditions roll.
    /// </summary>
    protected float mfSkillCheckTime;                   // 스킬 동작 체크 시간
    /// <summary>
    /// One entry per element of mMonsterData.maEnemySkillData, sized and zeroed in SetMonsterData;
    /// a skill may fire only when its entry is at or below zero.
    /// </summary>
    protected float[] mfaSkillCoolTime;                 // 스킬 쿨타임

    /// <summary>
    /// Only ever set by BombCountdown, which acts only for the Bomb attack type; Update runs the
    /// countdown only for map objects.
    /// </summary>
    protected bool mbBombCountdown;						// 폭파모드인지?
    protected float mfBombTime;							// 폭파까지 남은 시간
    protected int miBombCountdown;						// 폭파 카운트다운

    /// <summary>
    /// Filled in Init with every Transform under the monster, the root included; map objects leave
    /// it empty, so Stop and the blend touch nothing for them.
    /// </summary>
    protected List<BodyPart> mBodyPartList = new List<BodyPart>();
    /// <summary>
    /// Hit-stop seconds; while positive and frozen, Update counts it down and calls Play at zero.
    /// </summary>
    protected float mfStopMotionTime;                   // 피격후 정지 모션 시간

    /// <summary>
    /// World pose snapshot of one transform, written by Stop and RagdollToAnim and read by Update
    /// while frozen and by LateUpdate while blending.
    /// </summary>
    protected class BodyPart
    {
        public Transform transform;
        public Vector3 storedPosition;
        public Quaternion storedRotation;
    }

    /// <summary>
    /// Per-rigidbody backup that lets SetMass scale from the base mass and lets Play restore the
    /// velocities that Stop saved.
    /// </summary>
    protected class RigidbodyData
    {
        public Vector3 mVelocity;                   // 정지 전 속도
        public Vector3 mAngularVelocity;            // 정지 전 회전속도
        public float mfMass;                        // 파츠의 기본 Mass
    }

    /// <summary>
    /// Resource lookup for the weapon models that Init attaches; any type not listed, NONE
    /// included, gets no prefab.
    /// </summary>
    private GameObject GetWeaponPrefab(ItemType eType)
    {
        if (eType == ItemType.Claw)
            return Resources.Load<GameObject>("Character/Prefab/Weapon/Claw_11");
        else if (eType == ItemType.Dagger)
            return Resources.Load<GameObject>("Character/Prefab/Weapon/Dagger_01");
        else if (eType == ItemType.OneHandSword)
            return Resources.Load<GameObject>("Character/Prefab/Weapon/Sword_01");
        else if (eType == ItemType.TwoHandSword)
            return Resources.Load<GameObject>("Character/Prefab/Weapon/LSword_01");
        else if (eType == ItemType.Pistol)
            return Resources.Load<GameObject>("Character/Prefab/Weapon/Gun_01");
        // A null result leaves that hand without a weapon object in Init.
        return null;
    }

    /// <summary>
    /// Snaps both weapons back to their hand's origin; Init calls it once, and Update calls it on
    /// every animated frame for monsters, so any offset a weapon picks up is undone.
    /// </summary>
    private void ResetWeaponTransform()
    {
        // 웨폰 리셋(오른손, 왼손 모두 처리)
        if (mWeaponLeftGObj)
        {
            // A left-hand dagger is mirrored on Y with a (1, -1, 1) scale; every other left weapon
            // and the right weapon get unit scale.
            mWeaponLeftGObj.transform.localPosition = Vector3.zero;
            mWeaponLeftGObj.transform.localRotation = Quaternion.identity;
            if (mMonsterData.meWeaponType == ItemType.Dagger)
                mWeaponLeftGObj.transform.localScale = new Vector3(1, -1, 1);
            else
                mWeaponLeftGObj.transform.localScale = Vector3.one;
        }
        if (mWeaponRightGObj)
        {
            mWeaponRightGObj.transform.localPosition = Vector3.zero;
            mWeaponRightGObj.transform.localRotation = Quaternion.identity;
            mWeaponRightGObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Requires mMonsterData already set by SetMonsterData, and needs a Collider and a pelvis
    /// transform by the time mfGaugePosY is computed.
    /// </summary>
    public void Init(EnemyGrade eEnemyGrade)
    {
        meGrade = eEnemyGrade;

        // 오른손 왼손 위치
        mLeftHandGObj = null;
        mWeaponLeftGObj = null;
        {
            // Left hand: with NONE, a single child already under "W_L" becomes the weapon; only
            // Claw, Dagger and Pistol spawn a prefab here, so sword types leave the left hand
            // empty.
            Transform oTransform = GameManager.FindChild(transform, "W_L");
            if (oTransform)
            {
                mLeftHandGObj = oTransform.gameObject;

                if (mMonsterData.meWeaponType == ItemType.NONE)
                {
                    if (oTransform.childCount == 1)
                    {
                        mWeaponLeftGObj = oTransform.GetChild(0).gameObject;
                    }
                }
                else if (mMonsterData.meWeaponType == ItemType.Claw || mMonsterData.meWeaponType == ItemType.Dagger || mMonsterData.meWeaponType == ItemType.Pistol)
                {
                    // GetWeaponPrefab can return null, in which case no left weapon is created.
                    GameObject oWeaponPrefab = GetWeaponPrefab(mMonsterData.meWeaponType);
                    if (oWeaponPrefab)
                    {
                        mWeaponLeftGObj = GameObject.Instantiate(oWeaponPrefab) as GameObject;
                        mWeaponLeftGObj.transform.parent = oTransform;
                    }
                }
            }
        }
        // Right hand: any type other than NONE tries to spawn a prefab, so a type without an entry
        // in GetWeaponPrefab simply leaves mWeaponRightGObj null.
        mRightHandGObj = null;
        mWeaponRightGObj = null;
        {
            Transform oTransform = GameManager.FindChild(transform, "W_R");
            if (oTransform)
            {
                mRightHandGObj = oTransform.gameObject;

                if (mMonsterData.meWeaponType == ItemType.NONE)
                {
                    if (oTransform.childCount == 1)
                    {
                        mWeaponRightGObj = oTransform.GetChild(0).gameObject;
                    }
                }
                else
                {
                    GameObject oWeaponPrefab = GetWeaponPrefab(mMonsterData.meWeaponType);
                    if (oWeaponPrefab)
                    {
                        mWeaponRightGObj = GameObject.Instantiate(oWeaponPrefab) as GameObject;
                        mWeaponRightGObj.transform.parent = oTransform;
                    }
                }
            }
        }
        // Weapons spawned above keep their world placement when parented, so this snaps them onto
        // the hand origin.
        ResetWeaponTransform();

        // 그림자 생성
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // Only monsters get a shadow; LateUpdate moves and fades it each frame, and OnDestroy
            // removes it.
            mShadowGObj = GameObject.Instantiate(GameManager.Instance.mShadowPrefab) as GameObject;
        }
        else
        {
            mShadowGObj = null;
        }

        // 몬스터 본체 찾아서 할당
        mAnimator = GetComponent<Animator>();
        // The root Rigidbody and Collider serve as the animated body; SetPhysicsMode switches them
        // against the bone rigidbodies.
        mRigidbody = GetComponent<Rigidbody>();
        mCollider = GetComponent<Collider>();
        mPelvisTransform = null;
        // A map object is its own single physics body: the root stands in for the pelvis, and the
        // "MapObj" tag lets OnCollisionEnter find the Enemy directly.
        if (mMonsterData.meType == MonsterData.Type.MapObject)
        {
            // 맵 오브젝트인경우 자체 강체와 콜라이더로 처리한다!
            mPelvisTransform = transform;
            mRigidbodyList = new Rigidbody[1] { GetComponent<Rigidbody>() };
            mRigidbodyList[0].tag = "MapObj";
            mRigidbodyDataList = new RigidbodyData[1] { new RigidbodyData() };
            // Base mass stored so that SetMass multiplies from it.
            mRigidbodyDataList[0].mfMass = mRigidbodyList[0].mass;
        }
        else
        {
            // 몬스터인경우 부위별 강체와 콜라이더로 처리한다!
            Transform[] oTransformArray = GetComponentsInChildren<Transform>();
            // If several transforms contain "Pelvis" in their name, the last one visited becomes
            // mPelvisTransform.
            foreach (Transform oTransform in oTransformArray)
            {
                BodyPart oBodyPart = new BodyPart();
                oBodyPart.transform = oTransform;
                mBodyPartList.Add(oBodyPart);

                if (oTransform.name.Contains("Pelvis"))
                {
                    mPelvisTransform = oTransform;
                }
            }
            // GetComponentsInChildren includes the root itself, so mRigidbody is also in this
            // list, also tagged "Ragdoll" and also scaled by SetMass below.
            mRigidbodyList = GetComponentsInChildren<Rigidbody>();
            mRigidbodyDataList = new RigidbodyData[mRigidbodyList.Length];
            for(int i = 0 ; i < mRigidbodyList.Length ; i++)
            {
                Rigidbody oRigidbody = mRigidbodyList[i];
                oRigidbody.tag = "Ragdoll";
                // Each bone gets an RDTrigger pointing back to this Enemy; OnCollisionEnter reads
                // it to find which enemy a hit bone belongs to.
                RDTrigger oRDTrigger = oRigidbody.gameObject.AddComponent<RDTrigger>();
                oRDTrigger.mEnemy = this;
                mRigidbodyDataList[i] = new RigidbodyData();
                // The base mass is recorded before SetMass(4f) runs, so, for example, a bone with
                // mass 1.5 becomes 6 instead of compounding across calls.
                mRigidbodyDataList[i].mfMass = oRigidbody.mass;
            }
            // Joint projection is switched on for every CharacterJoint under the monster.
            CharacterJoint[] oCharacterJointArray = GetComponentsInChildren<CharacterJoint>();
            foreach (CharacterJoint oCharacterJoint in oCharacterJointArray)
            {
                oCharacterJoint.enableProjection = true;
            }
            SetMass(4f);
            
            // The root mass is then overwritten by grade, replacing the value that SetMass gave
            // it: Normal 2, Elite 4, Boss 20.
            if (meGrade == EnemyGrade.Normal)
            {
                mRigidbody.mass = 2f;
            }
            else if (meGrade == EnemyGrade.Elite)
            {
                mRigidbody.mass = 4f;
            }
            else if (meGrade == EnemyGrade.Boss)
            {
                mRigidbody.mass = 20f;
            }

            // Rebind makes the Animator pick up the hierarchy after the components added above.
            mAnimator.Rebind();
        }
        // The flags from here on are reset for both map objects and monsters.
        mbRagdollBlendToAnim = false;

        mbDead = false;
        
        mbPlay = true;
        // Placeholder HP; CalStatus sets miMaxHP and miHP from level and rates.
        miHP = 1000;
        mbFly = false;
        mbEndlessPhysics = false;
        mbPickup = false;
        
        // Uses the pelvis world Y, e.g. a collider 2 high with the pelvis at y 0.9 gives 1.1.
        mfGaugePosY = mCollider.bounds.size.y - mPelvisTransform.position.y;
        
        mfAliveTime = 0;
        // The first path is computed 1 second after Init; until then mTargetPath has no corners
        // and the monster walks straight at the hero.
        mfCalcPathTime = 1;
        mTargetPath = new NavMeshPath();
        mfATKIntervalTime = 0;
        mbAttack = false;
        mSMRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        mfDamageColorTime = 0;
        // Low alpha red; Update paints it on the skinned mesh material while mfDamageColorTime is
        // positive.
        mDamageColor = new Color(1, 0.2f, 0.0f, 0.1f);
        
        mbPlaySkill = false;
        mfSkillCastTime = 0;
        // The first ProbabilityPerSec roll happens 1 second after Init.
        mfSkillCheckTime = 1;
        // Default names for skill 1, so Update's transition and state check has valid strings
        // before any CastSkill renames them.
        mSkillAniTransition = "AnyState -> skill1";
        mSkillAniState = "skill1";

        mbBombCountdown = false;

        mfStopMotionTime = 0;
    }

    /// <summary>
    /// Must run before Init; the cooldown array has one entry per skill slot, all zero, so every
    /// skill is ready at once.
    /// </summary>
    public void SetMonsterData(MonsterData oMonsterData)
    {
        mMonsterData = oMonsterData;
        mfaSkillCoolTime = new float[oMonsterData.maEnemySkillData.Length];
        for (int i = 0; i < mfaSkillCoolTime.Length; i++)
        {
            mfaSkillCoolTime[i] = 0;
        }
    }

    /// <summary>
    /// Integer arithmetic truncates each step. Example at level 10 with all rates 100: EXP
    /// (10+18)=28, MaxHP 1000+100/2=1050, ATK 100+40=140. An Elite doubles these to 56, 2100 and
    /// 280, and a wave HP rate of 150 then makes MaxHP 3150.
    /// </summary>
    public void CalStatus(int iLevel)
    {
        miLevel = iLevel;
        // Monster rates are percentages, so 100 leaves the base formula unchanged.
        miEXP = (10 + (miLevel - 1) * 2) * mMonsterData.miExpRate / 100;
        miMaxHP = (1000 + miLevel * miLevel / 2) * mMonsterData.miHPRate / 100;
        miHP = miMaxHP;
        miATK = (100 + miLevel * 4) * mMonsterData.miATKRate / 100;
        miDEF = mMonsterData.miDEF;
        miCritical = mMonsterData.miCritical;
        miCDamage = mMonsterData.miCDamage;
        mfMoveSpeed = mMonsterData.mfMoveSpeed;

        // 엘리트는 일반몬스터보다 2배 강하다
        if (meGrade == EnemyGrade.Elite)
        {
            // Read from meGrade, so Init must already have run for this doubling to apply.
            miEXP *= 2;
            miMaxHP *= 2;
            miHP *= 2;
            miATK *= 2;
            miDEF *= 2;
            miCritical *= 2;
            miCDamage *= 2;
        }

        // Wave rates are applied last, as percentages of the grade-adjusted values.
        miEXP = miEXP * GameManager.Instance.mCurWaveData.miExpRate / 100;
        miMaxHP = miMaxHP * GameManager.Instance.mCurWaveData.miHPRate / 100;
        miHP = miHP * GameManager.Instance.mCurWaveData.miHPRate / 100;
        miATK = miATK * GameManager.Instance.mCurWaveData.miATKRate / 100;
        miDEF = miDEF * GameManager.Instance.mCurWaveData.miDEFRate / 100;
        // Dividing by 100.0f keeps the speed fractional, unlike the integer stats above.
        mfMoveSpeed = mfMoveSpeed * GameManager.Instance.mCurWaveData.miMoveSpeedRate / 100.0f;
    }

    // 이펙트 효과음 플레이
    public void PlayEffectWave(EffectWave.Type eEffectWaveType)
    {
        // The EffectWave component is fetched on every call and must exist on this object; only
        // Attack01, Hit, Skill01 and Skill02 play a sound, any other type plays nothing.
        EffectWave oEffectWave = GetComponent<EffectWave>();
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

    // 에니메이션 이벤트 이펙트 어택 처리
    private void AttackEvent(AnimationEvent AniEvent)
    {
        // 잘못된 에니메이션 이벤트 처리
        if (AniEvent.intParameter == -1)
        {
            return;
        }

        // A hero in Jump or Roll takes no hit from this event at all.
        Hero oHero = GameManager.Instance.mHero;
        if (oHero.meState != Hero.State.Jump &&
            oHero.meState != Hero.State.Roll)
        {
            // 일정 거리 이내에 있는지 체크하고 이펙트 어택 처리
            Vector3 DirVector = oHero.transform.position - transform.position;
            // The range test is distance only; a Near attack lands on any hero within mfATKRange
            // whatever the enemy's facing.
            if (DirVector.magnitude <= mMonsterData.mfATKRange)
            {
                // Near attacks always deal at a fixed rate of 100 and play the Hit sound.
                if (mMonsterData.meATKType == MonsterData.AttackType.Near)
                {
                    GameManager.Instance.mHero.Damage(this, 100, null);
                    PlayEffectWave(EffectWave.Type.Hit);
                }
                else if ((int)mMonsterData.meATKType >= 201 && (int)mMonsterData.meATKType <= 403)
                {
                    // 슛 판정
                    Vector3 AngleVec = GameManager.GetDirVector(transform.rotation, 1.0f);
                    // Attack types numbered 201 to 403 are treated as shooting: the facing vector
                    // has its y replaced by the y of the unit vector to the hero, so the shot
                    // tilts toward the hero's height, and is then tripled.
                    DirVector.Normalize();
                    AngleVec.y = DirVector.y;
                    AngleVec *= 3.0f;
                    // The event's string picks the firing hand; "Left" and "Right" are checked
                    // separately, and any other string fires nothing.
                    if (AniEvent.stringParameter == "Left")
                    {
                        GameManager.Instance.ShootObject(this, mLeftHandGObj, mMonsterData.meATKType, 100, null, AngleVec);
                    }
                    if (AniEvent.stringParameter == "Right")
                    {
                        GameManager.Instance.ShootObject(this, mRightHandGObj, mMonsterData.meATKType, 100, null, AngleVec);
                    }

                }
            }
        }
    }

    // 에니메이션 이벤트 이펙트 무브 처리
    private void MoveEvent(AnimationEvent AniEvent)
    {
        // Shifts the root by GameManager.GetDirVector of the current rotation, with the event's
        // floatParameter as its length argument, so the animation can step the monster.
        Vector3 Pos = transform.position;
        Vector3 Dir = GameManager.GetDirVector(transform.rotation, AniEvent.floatParameter);
        Pos += Dir;
        transform.position = Pos;
    }

    // 히어로가 데미지 영역에 있는지 체크
    private bool IsInSkillDamageArea(Vector3 HeroPos)
    {
        // Without a damage area nothing can be inside it.
        if (mSkillDamageAreaGObj == null)
        {
            return false;
        }

        // The area's MeshCollider is enabled only for the raycast and disabled again afterwards;
        // only the first MeshCollider found in its children is toggled.
        mSkillDamageAreaGObj.GetComponentInChildren<MeshCollider>().enabled = true;
        bool bResult = false;
        // The ray starts 0.2 above the hero's position and goes straight down through every
        // collider, so the hero counts as inside when the area lies beneath them.
        Vector3 Pos = HeroPos + new Vector3(0, 0.2f, 0);
        Ray Ray = new Ray(Pos, Vector3.down);
        // Any hit on the area object or one of its children is enough; other colliders along the
        // ray are ignored.
        RaycastHit[] HitArray = Physics.RaycastAll(Ray);
        foreach (RaycastHit Hit in HitArray)
        {
            if (Hit.transform.IsChildOf(mSkillDamageAreaGObj.transform))
            {
                bResult = true;
                break;
            }
        }
        mSkillDamageAreaGObj.GetComponentInChildren<MeshCollider>().enabled = false;
        return bResult;
    }

    // 에니메이션 이벤트 스킬 처리
    private void SkillEvent(AnimationEvent AniEvent)
    {
        // intParameter indexes maEnemySkillData, so an event with an index outside that array
        // fails here.
        Hero oHero = GameManager.Instance.mHero;
        EnemySkillData oEnemySkillData = mMonsterData.maEnemySkillData[AniEvent.intParameter];
        int iSkillATKRate = oEnemySkillData.miSkillATKRate;
        EnemySkillData oAfterSkillEnemySkillData;
        // floatParameter 1 marks the last hit of the skill; only that hit passes its skill data to
        // the hero, whose Damage then applies the skill's effect (stun, knock-back and so on).
        if (AniEvent.floatParameter == 1)
        {
            oAfterSkillEnemySkillData = mMonsterData.maEnemySkillData[AniEvent.intParameter];
        }
        else
        {
            oAfterSkillEnemySkillData = null;
        }
        // A dodging hero avoids the damage, but the end-of-skill block below still runs, so the
        // skill finishes either way.
        if (oHero.meState != Hero.State.Jump && oHero.meState != Hero.State.Roll)
        {     
            // 스킬 데미지 영역에 발생기가 있는 경우
            if (mSkillDamageAreaGObj && oEnemySkillData.miThrowPrefabIndex > 0)
            {
                // miThrowPrefabIndex is 1-based with 0 meaning none, hence the -1; the thrown
                // object spawns at the damage area and gets mfRangeValue1.
                Vector3 Pos = mSkillDamageAreaGObj.transform.position;
                GameManager.Instance.ThrowObject(GameManager.ThrowObjectType.Skill, oEnemySkillData.miThrowPrefabIndex-1, Pos, oEnemySkillData.mfRangeValue1, this, oEnemySkillData);
            }

            // A melee skill only hits if the hero stands inside the damage area, tested with
            // IsInSkillDamageArea.
            if (mMonsterData.meATKType == MonsterData.AttackType.Near)
            {
                // 데미지 영역 안에 있는 경우 데미지 적용
                if (IsInSkillDamageArea(oHero.transform.position))
                {
                    GameManager.Instance.mHero.Damage(this, iSkillATKRate, oAfterSkillEnemySkillData);
                    PlayEffectWave(EffectWave.Type.Hit);
                }
            }
            else if ((int)mMonsterData.meATKType >= 201 && (int)mMonsterData.meATKType <= 403)
            {
                // 슛 판정
                Vector3 AngleVec = GameManager.GetDirVector(transform.rotation, 1.0f);
                // Same aiming as AttackEvent, but with the skill's attack rate and the after-skill
                // data from above.
                Vector3 DirVector = oHero.transform.position - transform.position;
                DirVector.Normalize();
                AngleVec.y = DirVector.y;
                AngleVec *= 3.0f;
                if (AniEvent.stringParameter == "Left")
                {
                    GameManager.Instance.ShootObject(this, mLeftHandGObj, mMonsterData.meATKType, iSkillATKRate,
                        oAfterSkillEnemySkillData, AngleVec);
                }
                if (AniEvent.stringParameter == "Right")
                {
                    GameManager.Instance.ShootObject(this, mRightHandGObj, mMonsterData.meATKType, iSkillATKRate,
                        oAfterSkillEnemySkillData, AngleVec);
                }
            }
        }
        // On the last hit the cast ends, the area is removed and CheckFireSkill gets this index,
        // which lets an AfterSkill condition chain the next skill straight away.
        if (AniEvent.floatParameter == 1)
        {
            // 마지막인경우 스킬 시전 종료
            mbPlaySkill = false;
            if (mSkillDamageAreaGObj)
            {
                DestroyObject(mSkillDamageAreaGObj);
            }

            // 스킬 시전 체크
            CheckFireSkill(AniEvent.intParameter);
        }
    }

    // 에니메이션 이벤트 이펙트 처리
    private void EffectEvent(AnimationEvent AniEvent)
    {

    }

    // 에니메이션 이벤트 이펙트 웨이브 처리
    private void EffectWaveEvent(AnimationEvent AniEvent)
    {
        // intParameter is cast directly to EffectWave.Type, so the event must carry one of that
        // enum's values.
        PlayEffectWave((EffectWave.Type)AniEvent.intParameter);
    }

    // 에니메이션 이벤트 이펙트 스킬용 처리
    private void SkillEffectEvent(AnimationEvent AniEvent)
    {
        // The resource path is "Effect" directly followed by the event's string; nothing happens
        // if it does not load.
        GameObject oEffectGObj = Resources.Load<GameObject>("Effect" + AniEvent.stringParameter);
        if (oEffectGObj)
        {
            GameObject oSkillEffectGObj = GameObject.Instantiate(oEffectGObj) as GameObject;
            // intParameter 0 places the effect at the root pose, 1 parents it to the right hand
            // and 2 to the left; other values, or a missing hand, leave it where Instantiate put
            // it.
            if (AniEvent.intParameter == 0)
            {
                oSkillEffectGObj.transform.position = transform.position;
                oSkillEffectGObj.transform.rotation = transform.rotation;
                oSkillEffectGObj.transform.localScale = Vector3.one;
            }
            else if (AniEvent.intParameter == 1 && mRightHandGObj)
            {
                oSkillEffectGObj.transform.parent = mRightHandGObj.transform;
                oSkillEffectGObj.transform.localPosition = Vector3.zero;
                oSkillEffectGObj.transform.localRotation = Quaternion.identity;
                oSkillEffectGObj.transform.localScale = Vector3.one;
            }
            else if (AniEvent.intParameter == 2 && mLeftHandGObj)
            {
                oSkillEffectGObj.transform.parent = mLeftHandGObj.transform;
                oSkillEffectGObj.transform.localPosition = Vector3.zero;
                oSkillEffectGObj.transform.localRotation = Quaternion.identity;
                oSkillEffectGObj.transform.localScale = Vector3.one;
            }
        }
    }

    // 폭파모드
    public void BombCountdown(int iCountdown)
    {
        // Only Bomb-type enemies count down; every other caller gets no effect.
        if (mMonsterData.meATKType == MonsterData.AttackType.Bomb)
        {
            // The first call wins: later hits do not restart the count, e.g. BombCountdown(5) then
            // BombCountdown(5) a second later leaves about 4 seconds.
            if (mbBombCountdown == false)
            {
                mbBombCountdown = true;
                // The countdown seconds and the number shown start equal; Update displays a number
                // each time the remaining time drops below it.
                mfBombTime = iCountdown;
                miBombCountdown = iCountdown;
            }
        }
    }

    // 히트당한 데미지를 조정하고 처리
    public void DamageDirect(int iDamage, float fScale)
    {
        // HP is clamped at zero; death itself is handled later by Update when it sees miHP at or
        // below zero.
        miHP -= iDamage;
        if (miHP < 0)
        {
            miHP = 0;
        }

        // 몬스터인경우에만 처리한다
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // 붉게 변하는 시간 세팅
            mfDamageColorTime = 0.1f;

            // HP 게이지 오브젝트 없으면 생성
            if (mHPGauge == null)
            {
                // Once the gauge below has been destroyed, Unity's null comparison treats it as
                // missing, so the next hit makes a fresh one.
                mHPGauge = GameManager.Instance.AddGauge(GameManager.GaugeType.Type02, this);
            }

            if (mHPGauge)
            {
                // Fraction of max HP, e.g. 300 of 1000 shows 0.3.
                mHPGauge.SetProgress((float)miHP / (float)miMaxHP);

                // 1초후 게이지가 사라지도록 설정
                DestroyObject(mHPGauge.gameObject, 1.0f);
            }

            // 데미지 텍스트패널 추가
            GameManager.Instance.AddTextPanel(GameManager.TextPanelType.Type01, mPelvisTransform.position, iDamage.ToString(), fScale);
        }
    }

    // 몬스터 Hit를 처리해준다
    public void Damage(Hero oHero, int iATKRate, bool bMotionStop)
    {
        // 최종 데미지 공식
        int iATK = oHero.miATK * (100 + oHero.miOptOccurATKUp) / 100;
        iATK = iATK * iATKRate / 100;
        int iDamage = iATK * 100 / (100 + miDEF);
        // Example: hero ATK 200 with OccurATKUp 10 gives 220; iATKRate 150 gives 330; miDEF 50
        // gives 330*100/150 = 220.
        float fScale = 1.0f;
        int iCritical = oHero.miCritical + oHero.miOptOccurCriticalUp;
        int iCDamage = oHero.miCDamage + oHero.miOptOccurCDamageUp;
        // Random.Range(0, 100) returns 0 to 99, so miCritical acts as a percent chance, e.g. 25
        // crits on 25 of 100 values.
        int iRandomCritical = Random.Range(0, 100);
        if (iRandomCritical < iCritical)
        {
            // A critical multiplies by (150 + critical damage)/100, e.g. 220 with 50 becomes 440,
            // and the number is drawn at 1.8 scale.
            iDamage = iDamage * (150 + iCDamage) / 100;
            fScale = 1.8f;
        }

        // 보스몬스터 추가 데미지
        if (oHero.mHeroData.miBossDamageRate > 0 && meGrade == EnemyGrade.Boss)
        {
            // The boss bonus is added after the critical, e.g. 440 with a rate of 20 becomes 528.
            iDamage += iDamage * oHero.mHeroData.miBossDamageRate / 100;
        }

        // Bomb types take no HP damage from hits, only the countdown started below, yet the
        // computed damage is still added to GameManager's miTotalDamage at the end.
        if (mMonsterData.meATKType != MonsterData.AttackType.Bomb)
        {
            DamageDirect(iDamage, fScale);
        }

        // 몬스터인경우에만 처리한다
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // 피격시 타격 이펙트 처리
            GameManager.Instance.AddHitEffect(mPelvisTransform.position, transform.localScale.x);
        }

        // 잡몹은 한번 맞으면 공격하지 않는다
        if (meGrade == EnemyGrade.Normal)
        {
            // A hit on a Normal enemy resets its attack interval, so it waits a full mfATKInterval
            // before it can attack again.
            mfATKIntervalTime = mMonsterData.mfATKInterval;
        }

        // 혹시 폭파 카운트다운 모드가 아니라면 폭파 모드로 전환
        BombCountdown(5);

        // 몬스터 맞으면 적에게 남은 지속 데미지 적용
        GameManager.Instance.mHero.OccurItemOption(ItemOptionType.OccurDamageOverTime, this);
        // 몬스터 맞으면 잠시 일정기간 공격력 증가
        GameManager.Instance.mHero.OccurItemOption(ItemOptionType.OccurATKUp, this);
        // 몬스터 타격시 잠시 일정기간 속도 조절하기
        if (bMotionStop)
        {
            // Hit-stop applies to the hero only when the caller asks for it.
            oHero.StopMotion(0.1f);
        }
        // The hero's hit count rises on every hit, also for bombs and map objects.
        oHero.miHitCount++;

        // 몬스터 5회 타격시 히어로 SP 1 추가
        if (oHero.miHitCount % 5 == 0)
        {
            // Every fifth hit, e.g. hits 5, 10 and 15, grants 1 SP plus the hero's option SP.
            oHero.AddSP(1);
            oHero.AddSP(oHero.miOptAttackRecoverySP);
        }

        // 스코어 처리
        GameManager.Instance.miTotalDamage += iDamage;
    }

    // 관통 등으로 인한 지속적 데미지 처리
    public void PercentDamage(int iPercent)
    {
        // Zero or negative percentages do nothing at all.
        if (iPercent > 0)
        {
            // Percent of max HP with integer truncation, e.g. 5% of 2000 is 100 and 3% of 50 is 1.
            int iDamage = miMaxHP * iPercent / 100;
            miHP -= iDamage;
            if (miHP < 0)
            {
                miHP = 0;
            }

            // 몬스터인경우에만 처리한다
            if (mMonsterData.meType != MonsterData.Type.MapObject)
            {
                // 데미지 텍스트패널 추가
                GameManager.Instance.AddTextPanel(GameManager.TextPanelType.Type01, mPelvisTransform.position, iDamage.ToString(), 1.3f);
            }

            // 맞으면 공격 간격 리셋
            mfATKIntervalTime = mMonsterData.mfATKInterval;

            // 혹시 폭파 카운트다운 모드가 아니라면 폭파 모드로 전환
            BombCountdown(5);
        }
    }

    // 가장 큰 강체의 속도 크기를 가져온다
    public float GetMaxVelocityMagnitude()
    {
        // Used by Update to judge when a non-flying ragdoll has come to rest.
        float fResult = 0.0f;
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            if (oRigidbody.velocity.magnitude > fResult)
            {
                fResult = oRigidbody.velocity.magnitude;
            }
        }
        return fResult;
    }

    // 본체를 제외한 모든 강체 kinematic 상태변경
    public void SetRagdollKinematic(bool bkinematic)
    {
        // Rigidbody 
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            // The root is left alone; SetPhysicsMode sets its kinematic state on its own.
            if (oRigidbody != mRigidbody)
            {
                oRigidbody.isKinematic = bkinematic;
            }
        }
    }

    // 몬스터 Mass 입력
    public void SetMass(float fMass)
    {
        // Relies on mRigidbodyList and mRigidbodyDataList being parallel; the factor multiplies
        // the base mass, e.g. base 1.5 with 4 gives 6.
        for (int i = 0; i < mRigidbodyList.Length; i++)
        {
            Rigidbody oRigidbody = mRigidbodyList[i];
            RigidbodyData oRigidbodyData = mRigidbodyDataList[i];
            oRigidbody.mass = oRigidbodyData.mfMass * fMass;
        }
    }

    // 마찰력 및 각진 마찰력 설정
    public void SetDrag(float fDrag, float fAngularDrag)
    {
        // Every rigidbody, the root included, gets the same drag values.
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            oRigidbody.drag = fDrag;
            oRigidbody.angularDrag = fAngularDrag;
        }
    }

    // 본체를 제외한 모든 콜라이더의 트리거 상태변경
    public void SetRagdollIsTrigger(bool bIsTrigger)
    {
        // Collects all child colliders on each call; every collider except mCollider is switched,
        // so bone colliders are triggers in animation mode and solid in physics mode.
        Collider[] oColliderList = GetComponentsInChildren<Collider>();
        foreach (Collider oCollider in oColliderList)
        {
            if (oCollider != mCollider)
            {
                oCollider.isTrigger = bIsTrigger;
            }
        }
    }

    /// <summary>
    /// Applies the same force to every rigidbody in the list, so a ragdoll moves as one.
    /// </summary>
    public void AddForce(Vector3 Force, ForceMode eForceMode)
    {
        // Map objects get triple force, e.g. (0, 10, 0) becomes (0, 30, 0).
        if (mMonsterData.meType == MonsterData.Type.MapObject)
        {
            Force *= 3;
        }
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            oRigidbody.AddForce(Force, eForceMode);
        }
    }

    public void AddExplosionForce(float fExplosion, Vector3 Pos, float fRadius)
    {
        foreach (Rigidbody oRigidbody in mRigidbodyList)
        {
            oRigidbody.AddExplosionForce(fExplosion, Pos, fRadius);
        }
    }

    // 화살이나 총에 대한 몬스터 위치 오프셋
    public Vector3 GetPos()
    {
        // In physics mode the animator is off and the root is kinematic, so the bones move away
        // from the root and the pelvis gives the body's real position; for map objects the pelvis
        // is the root anyway.
        if (mbPhysics)
        {
            return mPelvisTransform.position;
        }
        else
        {
            return transform.position;
        }
    }

    // 로그돌 상태를 애니메이션 상태로 블랜드 시작하기
    public void RagdollToAnim()
    {
        // 상체 리셋
        mAnimator.Rebind();

        // LateUpdate sees this flag and blends from the stored pose toward the animated pose over
        // 0.2 seconds.
        mbRagdollBlendToAnim = true;
        mfRagdollEndTime = Time.time;
        miAnimBlendCount = 0;
        mfAnimBlendTime = 0.2f;

        // 상태 리셋
        foreach (BodyPart oBodyPart in mBodyPartList)
        {
            // Stores each body part's current world pose as the starting point of the blend.
            oBodyPart.storedRotation = oBodyPart.transform.rotation;
            oBodyPart.storedPosition = oBodyPart.transform.position;
        }
        mRagdollHipPos = mPelvisTransform.position;

        // 레이케스팅하여 지면의 Y위치에 설정
        Vector3 Pos = mPelvisTransform.position;
        // The root is moved under the pelvis at ground height, so the animated body stands up
        // where the ragdoll lay.
        float maxY = GameManager.GetRaycastMaxY(transform, Pos);
        Pos.y = maxY;
        transform.position = Pos;

    }

    /// <summary>
    /// Start calls it with false, so each enemy begins in animation mode.
    /// </summary>
    public void SetPhysicsMode(bool bPhysics)
    {
        mbPhysics = bPhysics;

        // Physics mode: a monster's bones become dynamic, solid colliders with the animator off,
        // while the root becomes kinematic with its collider off so it does not fight the bones; a
        // map object only needs its own rigidbody non-kinematic.
        if (bPhysics)
        {
            // 몬스터 강체 모드
            if (mMonsterData.meType == MonsterData.Type.MapObject)
            {
                // 맵 오브젝트인경우 자체 강체와 콜라이더로 처리한다!
                mRigidbody.isKinematic = false;
            }
            else
            {
                SetRagdollKinematic(false);                     // 방사형 강체 키네마틱 False로 강체 활성화
                mAnimator.enabled = false;                      // 에니메이션 비활성화
                SetRagdollIsTrigger(false);                     // 방사형 강체 안의 콜라이더 트리거 False로 충돌체 활성화
                mRigidbody.isKinematic = true;                  // 본체 강체 키네마틱 True로 비활성화
                mCollider.enabled = false;                      // 본체 충돌체 비활성화 됨
                mbAttack = false;                               // 동작시 공격 리셋
            }
            // Resetting these timers restarts the resting detection in Update.
            mfPhysicsTime = 0;
            mbHoldEnd = false;
            mfHoldTime = 0;         
        }
        else
        {
            // 몬스터 에니메이션 모드
            if (mMonsterData.meType == MonsterData.Type.MapObject)
            {
                // 맵 오브젝트인경우 자체 강체와 콜라이더로 처리한다!
                mRigidbody.isKinematic = false; 
            }
            else
            {
                SetRagdollKinematic(true);                      // 방사형 강체 키네마틱 True로 강체 비활성화
                mAnimator.enabled = true;                       // 에니메이션 활성화
                SetRagdollIsTrigger(true);                      // 방사형 강체 안의 콜라이더 트리거 True로 충돌체 비활성화
                mRigidbody.isKinematic = false;                 // 본체에 강체 키네마틱 False로 충돌체 활성화
                mCollider.enabled = true;                       // 본체 충돌체 활성화 됨
                // mbPickup is read here before it is cleared below, so this order must stay.
                if (mbPickup)
                {
                    mAnimator.SetFloat("Down", -1);           // 에니메이션 선택 변수 내리기
                }
                // Starts the bone-to-animation blend, which also places the root under the pelvis
                // on the ground.
                RagdollToAnim();                                // 로그돌 상태를 애니메이션 상태로 블랜드 시작하기
            }
            // Leaving physics mode always ends flying and pickup.
            mbFly = false;
            mbPickup = false;

        }
    }

    public void BombExplosion(bool bEffect, bool bHero)
    {
        // 이펙트 출력
        if (bEffect)
        {
            // Effect flag only controls the visual; the explosion and its sound happen either way.
            GameObject oBombEffect = GameObject.Instantiate(GameManager.Instance.mBombEffectPrefab) as GameObject;
            oBombEffect.transform.position = transform.position;
        }

        // 폭탄 폭발
        GameManager.Instance.BombExplosion(transform.position, mMonsterData.mfATKRange, 0.8f, 1.5f, true, DEF.BOMB_NORMAL_PERCENTDAMAGE, DEF.BOMB_ELETE_PERCENTDAMAGE, DEF.BOMB_BOSS_PERCENTDAMAGE, DEF.BOMB_HERO_PERCENTDAMAGE, bHero);

        // 폭발 웨이브
        PlayEffectWave(EffectWave.Type.Attack01);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The other collider belongs to a ragdoll bone, so its owner is found through the
        // RDTrigger that Init added.
        if (collision.gameObject.tag == "Ragdoll")
        {
            Enemy oEnemy = collision.gameObject.GetComponent<RDTrigger>().mEnemy;
            if (oEnemy.mbPickup && oEnemy.mbFly)
            {
                // A picked-up enemy thrown while flying explodes once with radius 2 and no percent
                // damage; clearing mbPickup stops repeat explosions from later contacts.
                GameManager.Instance.BombExplosion(oEnemy.GetPos(), 2, 0.8f, 1.5f, false, 0, 0, 0, 0, false);
                oEnemy.mbPickup = false;
            }
        }
        else if (collision.gameObject.tag == "MapObj")
        {
            // A map object carries its Enemy on the same object as the collider.
            Enemy oEnemy = collision.gameObject.GetComponent<Enemy>();
            if (oEnemy.mbPickup && oEnemy.mbFly)
            {
                // A thrown bomb map object explodes with its effect, is marked dead, is removed
                // from the hero's list and then destroyed, in that order.
                if (oEnemy.mMonsterData.meATKType == MonsterData.AttackType.Bomb)
                {
                    oEnemy.BombExplosion(true, false);
                    oEnemy.mbDead = true;
                    GameManager.Instance.mHero.UpdateEnemyList();
                    DestroyObject(oEnemy.gameObject);
                }
                else
                {
                    // Other thrown map objects set off a smaller explosion with radius 1.5 and no
                    // percent damage.
                    GameManager.Instance.BombExplosion(oEnemy.GetPos(), 1.5f, 0.6f, 1.0f, false, 0, 0, 0, 0, false);
                    oEnemy.mbPickup = false;
                }      
            }
        }
    }

    public void Play()
    {
        mbPlay = true;

        // 몬스터인경우에만 처리한다
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // 에니메이션 플레이
            mAnimator.speed = 1;
        }

        // 물리모드시 강체 복사하기
        if (mbPhysics)
        {
            // Restores the velocities that Stop saved in mRigidbodyDataList, so Play must follow a
            // Stop made while in physics mode.
            for (int i = 0; i < mRigidbodyList.Length; i++)
            {
                Rigidbody oRigidbody = mRigidbodyList[i];
                RigidbodyData oRigidbodyData = mRigidbodyDataList[i];
                oRigidbody.velocity = oRigidbodyData.mVelocity;
                oRigidbody.angularVelocity = oRigidbodyData.mAngularVelocity;
                // A ragdolled monster's root stays kinematic, as SetPhysicsMode left it.
                oRigidbody.isKinematic = oRigidbody == mRigidbody && mMonsterData.meType != MonsterData.Type.MapObject;
            }
        }
    }

    /// <summary>
    /// Freezes the enemy: Update reapplies the stored pose each frame until Play, and in physics
    /// mode the rigidbodies turn kinematic with their velocities saved.
    /// </summary>
    public void Stop()
    {
        // Update stops its AI while this is false, so only Play or a running-out hit-stop resumes
        // it.
        mbPlay = false;

        // 몬스터인경우에만 처리한다
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // 에니메이션 정지
            mAnimator.speed = 0;
        }

        // 위치 리셋
        foreach (BodyPart oBodyPart in mBodyPartList)
        {
            // Snapshot read back by Update on every frozen frame.
            oBodyPart.storedRotation = oBodyPart.transform.rotation;
            oBodyPart.storedPosition = oBodyPart.transform.position;
        }

        // 물리모드시 강체 백업하기
        if (mbPhysics)
        {
            for (int i = 0; i < mRigidbodyList.Length; i++)
            {
                Rigidbody oRigidbody = mRigidbodyList[i];
                RigidbodyData oRigidbodyData = mRigidbodyDataList[i];
                oRigidbodyData.mVelocity = oRigidbody.velocity;
                oRigidbodyData.mAngularVelocity = oRigidbody.angularVelocity;
                // Every rigidbody turns kinematic here; Play decides which ones go back to
                // dynamic.
                oRigidbody.isKinematic = true;
            }
        }
    }

    public void StopMotion(float fStopTime)
    {
        // 몬스터에 한해서만 모션 처리한다
        if (mMonsterData.meType != MonsterData.Type.MapObject)
        {
            // Update counts this down while frozen and calls Play at zero; map objects ignore
            // hit-stop entirely.
            mfStopMotionTime = fStopTime;

            // 정지
            Stop();
        }
    }

    void Start()
    {
        // Puts every enemy into animation mode, which also starts a short blend through
        // RagdollToAnim for monsters.
        SetPhysicsMode(false);       
    }

    /// <summary>
    /// Destroys the cast gauge, the damage area, the HP gauge and the shadow.
    /// </summary>
    private void OnDestroy()
    {
        if (mSkillCastGauge)
        {
            DestroyObject(mSkillCastGauge.gameObject);
        }
        if (mSkillDamageAreaGObj)
        {
            DestroyObject(mSkillDamageAreaGObj);
        }
        if (mHPGauge)
        {
            DestroyObject(mHPGauge.gameObject);
        }
        if (mShadowGObj)
        {
            DestroyObject(mShadowGObj);
        }
    }

    // 몬스터 죽은 후 처리되는부분
    void Dead()
    {
        // Set first so the next Update returns early and Dead runs only once per enemy.
        mbDead = true;

        // Doubles as the number of gold drops: Normal 1, Elite 5, Boss 10.
        int iExpUpCount = 1;
        // 잡몹 킬 수 증가
        if (meGrade == EnemyGrade.Normal)
        {
            GameManager.Instance.miMonsterKillCount++;
            iExpUpCount = 1;
        }
        // 엘리트 몹 킬 수 증가
        else if (meGrade == EnemyGrade.Elite)
        {
            GameManager.Instance.miEliteMonsterKillCount++;
            iExpUpCount = 5;
        }
        // 보스 킬 수 증가
        else if (meGrade == EnemyGrade.Boss)
        {
            GameManager.Instance.miBossKillCount++;
            // The cast assumes a boss's data object is a BossData; the kill count is kept on that
            // shared data.
            BossData oBossData = (BossData)mMonsterData;
            oBossData.miKillCount++;

            // 일일 던전은 보스를 잡으면 종료
            if (GameManager.Instance.meBattleFieldType == BattleFieldType.DailyDungeon)
            {
                // 필드의 모든 몬스터 파괴
                foreach (Enemy oEnemy in GameManager.Instance.mHero.mEnemyList)
                {
                    // In a daily dungeon, other enemies get zero HP, so each runs its own Dead on
                    // its next unfrozen Update.
                    if (oEnemy != this)
                    {
                        oEnemy.miHP = 0;
                    }
                }

                // The result popup follows the boss kill.
                GameManager.Instance.ShowResultPopup(GameManager.FieldResult.DailyDungeonClear, 3);
            }
            iExpUpCount = 10;
        }

        // 몬스터 처치 점수 추가
        GameManager.Instance.mHero.AddScore(1);
        // 몬스터 처치시 경험치 획득
        // 웨이브 필드에서만 동작한다.
        if (GameManager.Instance.meBattleFieldType == BattleFieldType.Infinity)
        {
            // Experience and drops are handed out only in the Infinity field.
            GameManager.Instance.mHero.AddFieldExp(this);

            // 아이템 박스 드랍
            if (GameManager.Instance.mFieldEnemyDropItemList.Count < 30)
            {
                // 몬스터인경우에만 처리한다
                if (mMonsterData.meType != MonsterData.Type.MapObject)
                {
                    // Item boxes stop dropping once the field holds 30 or more dropped items, and
                    // map objects never drop one.
                    GameManager.Instance.DropItem(mPelvisTransform.position, DropItemType.ItemBox, meGrade);
                }
            }

            // 골드 획득 - 등급에 따라 골드 생성 갯수 설정
            for (int i = 0; i < iExpUpCount; i++)
            {
                // Gold is always dropped at Normal grade; the enemy's own grade only decides how
                // many drops there are.
                GameManager.Instance.DropItem(mPelvisTransform.position, DropItemType.Gold, EnemyGrade.Normal);
            }
        }
        // 적 리스트 갱신
        GameManager.Instance.mHero.UpdateEnemyList();

        // 몬스터 사망시 스킬 시전 게이지 지우기
        if (mSkillCastGauge)
        {
            // The gauge, damage area and HP gauge go at once rather than waiting for the 2-second
            // destroy.
            DestroyObject(mSkillCastGauge.gameObject);
        }
        // 몬스터 사망시 스킬 공격 영역 지우기
        if (mSkillDamageAreaGObj)
        {
            DestroyObject(mSkillDamageAreaGObj);
        }

        // HP 게이지 오브젝트가 있을 시 삭제
        if (mHPGauge)
        {
            DestroyObject(mHPGauge.gameObject);
        }
        // 맞아서 붉게 변한 것이 남아있지 않도록 처리
        mfDamageColorTime = 0;
        if (mSMRenderer)
        {
            mSMRenderer.material.color = Color.white;
        }

        // The corpse becomes a ragdoll; since mbDead stops Update, it never returns to animation
        // before the destroy.
        SetPhysicsMode(true);

        // 몬스터는 2초 후에 사라진다
        DestroyObject(gameObject, 2.0f);
    }

    /// <summary>
    /// mfRangeValue3 is the number of drops, mfRangeValue1 the scatter radius, mfRangeValue2 goes
    /// to ThrowObject and mfRangeValue4 is the wait between drops.
    /// </summary>
    IEnumerator CastRandomCircleRoutine(EnemySkillData oEnemySkillData)
    {
        for (int i = 0; i < oEnemySkillData.mfRangeValue3; i++)
        {
            Vector3 Pos = transform.position;
            // The origin is picked again on each drop, so a hero-centred skill follows the hero;
            // any other target type uses the enemy's position.
            if (oEnemySkillData.meSkillTarget == EnemySkillData.SkillTarget.EnemyOriginTarget)
            {
                Pos = transform.position;
            }
            else if (oEnemySkillData.meSkillTarget == EnemySkillData.SkillTarget.HeroOriginTarget)
            {
                Pos = GameManager.Instance.mHero.transform.position;
            }
            // The radius is truncated to an int, and the int Random.Range excludes its maximum, so
            // radius 3.7 gives offsets from -3 to 2.
            int iRadius = (int)oEnemySkillData.mfRangeValue1;
            Pos.x += Random.Range(-iRadius, iRadius);
            Pos.z += Random.Range(-iRadius, iRadius);
            GameManager.Instance.ThrowObject(GameManager.ThrowObjectType.Skill, oEnemySkillData.miThrowPrefabIndex - 1, Pos, oEnemySkillData.mfRangeValue2, this, oEnemySkillData);
            // One drop per wait; the loop ends after mfRangeValue3 drops.
            yield return new WaitForSeconds(oEnemySkillData.mfRangeValue4);
        }
    }

    /// <summary>
    /// iIndex must be the skill's slot in maEnemySkillData; it names the trigger and the animation
    /// and picks the cooldown entry.
    /// </summary>
    public void CastSkill(EnemySkillData oEnemySkillData, int iIndex)
    {
        // The RandomCircle branch only starts the coroutine; mbPlaySkill, the cooldown and the
        // animation names are left as they are.
        if (oEnemySkillData.meSkillRangeType == EnemySkillData.SkillRangeType.RandomCircle)
        {
            StartCoroutine(CastRandomCircleRoutine(oEnemySkillData));
        }
        else
        {
            // Casting cancels a pending attack and stops the run animation.
            mbAttack = false;
            mbPlaySkill = true;
            mAnimator.SetFloat("Run", -1);
            Vector3 DirVector = GameManager.Instance.mHero.transform.position - transform.position;
            DirVector.y = 0;
            // The aim is taken on the XZ plane at cast start and held while the cast lasts.
            mCastLookRotation = Quaternion.LookRotation(DirVector);
            mSkillCastGauge = GameManager.Instance.AddGauge(GameManager.GaugeType.Type01, this);
            mSkillCastGauge.SetProgress(1);
            // The damage area outlives the cast by 5 seconds unless SkillEvent or StopPlaySkill
            // destroys it earlier.
            mSkillDamageAreaGObj = GameManager.Instance.AddDamageArea(oEnemySkillData, this, mCastLookRotation);
            DestroyObject(mSkillDamageAreaGObj, oEnemySkillData.mfCastTime + 5.0f);
            GameObject oCastSkillGObj = Resources.Load<GameObject>("Effect/CastSkill");
            GameObject oCastSkillEffectGObj = GameObject.Instantiate(oCastSkillGObj) as GameObject;
            oCastSkillEffectGObj.transform.position = transform.position;
            oCastSkillEffectGObj.transform.localScale = Vector3.one;
            DestroyObject(oCastSkillEffectGObj, 3);

            mCurEnemySkillData = oEnemySkillData;
            mfSkillCastTime = mCurEnemySkillData.mfCastTime;
            // Cooldown scaled by the wave's boss rate, e.g. 10 seconds at 80 gives 8.
            mfaSkillCoolTime[iIndex] = mCurEnemySkillData.mfCoolTime * GameManager.Instance.mCurWaveData.miBossCoolTimeRate / 100.0f;
            // Slot 0 becomes "Skill1", "AnyState -> skill1" and "skill1", which Update uses to
            // fire and to recognise the skill animation.
            mSkillTrigger = "Skill" + (iIndex + 1).ToString();
            mSkillAniTransition = "AnyState -> skill" + (iIndex + 1).ToString();
            mSkillAniState = "skill" + (iIndex + 1).ToString();
        }
    }

    public void StopPlaySkill()
    {
        // Ends the cast without firing its trigger; the cooldown set by CastSkill stays.
        mbPlaySkill = false;
        if(mSkillCastGauge)
        {
            DestroyObject(mSkillCastGauge.gameObject);
        }
        if (mSkillDamageAreaGObj)
        {
            DestroyObject(mSkillDamageAreaGObj);
        }
    }

    // 몬스터 스킬 시전 체크: iPreSkillIndex is the skill that just ended, or -1 from Update.
    public void CheckFireSkill(int iPreSkillIndex)
    {
        // 디버깅 모드에서는 자동 스킬 시전을 하지 않는다
        if (GameManager.Instance.mbDebug && iPreSkillIndex == -1)
        {
            return;
        }

        // While a skill is casting nothing new can start.
        if (mbPlaySkill)
        {
            return;
        }

        // bCoolTimeCheck is true only on the frame the one-second timer runs out; the timer only
        // advances on calls that get past the checks above.
        bool bCoolTimeCheck = false;
        if (mfSkillCheckTime > 0)
        {
            mfSkillCheckTime -= Time.smoothDeltaTime;
            if (mfSkillCheckTime <= 0)
            {
                bCoolTimeCheck = true;
                mfSkillCheckTime = 1;
            }
        }

        // Distance and animator state are read once and shared by every skill below.
        AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);
        Vector3 DirVector = GameManager.Instance.mHero.transform.position - transform.position;
        float fDist = DirVector.magnitude;
        // Skills are tried in array order and the first one whose condition holds fires, so
        // earlier slots take priority.
        for (int i = 0; i < mMonsterData.maEnemySkillData.Length; i++)
        {
            EnemySkillData oEnemySkillData = mMonsterData.maEnemySkillData[i];
            if (oEnemySkillData != null)
            {
                // A skill whose cooldown has not run out is skipped, even for AfterSkill chaining.
                if (mfaSkillCoolTime[i] <= 0)
                {
                    bool bSkillFireCondition = false;
                    // Conditions are ORed: any single one that holds makes the skill fire.
                    foreach (EnemySkillData.SkillCondition oSkillCondition in oEnemySkillData.maSkillCondition)
                    {
                        // Probability, HP and alive-time conditions need the hero within
                        // mfSKillRange and the monster in its idle or run state.
                        if (fDist < oEnemySkillData.mfSKillRange)
                        {
                            if (info.IsName("idle") || info.IsName("run"))
                            {
                                if (oSkillCondition.meFireType == EnemySkillData.SkillFireType.ProbabilityPerSec)
                                {
                                    if (bCoolTimeCheck)
                                    {
                                        // Random.Range(0, 100) returns 0 to 99, so miValue is a
                                        // percent chance per second, e.g. 20 fires on 20 of 100
                                        // rolls.
                                        int iRandom = Random.Range(0, 100); // 1/100
                                        if (iRandom < oSkillCondition.miValue)
                                        {
                                            bSkillFireCondition = true;
                                        }
                                    }
                                }
                                else if (oSkillCondition.meFireType == EnemySkillData.SkillFireType.LessHP)
                                {
                                    // Integer percent of max HP, e.g. max 2000 with value 30 fires
                                    // below 600.
                                    if (miHP < miMaxHP * oSkillCondition.miValue / 100)
                                    {
                                        bSkillFireCondition = true;
                                    }
                                }
                                else if (oSkillCondition.meFireType == EnemySkillData.SkillFireType.AliveTime)
                                {
                                    // miValue is in seconds of life since Init.
                                    if (mfAliveTime > oSkillCondition.miValue)
                                    {
                                        bSkillFireCondition = true;
                                    }
                                }
                            }
                        }
                        // AfterSkill ignores range and state; miValue is the 1-based slot of the
                        // skill that just ended, so value 2 fires after slot 1, and Update's -1
                        // never matches a value of 0 or more.
                        if (oSkillCondition.meFireType == EnemySkillData.SkillFireType.AfterSkill)
                        {
                            if (oSkillCondition.miValue - 1 == iPreSkillIndex)
                            {
                                bSkillFireCondition = true;
                            }
                        }
                    }
                    // break stops after the first cast so only one skill starts per call.
                    if (bSkillFireCondition)
                    {
                        CastSkill(oEnemySkillData, i);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Order each frame: dead check, frozen handling, death check, timers, type-specific logic,
    /// then physics or animation mode; the frozen branch returns before the death check, so a
    /// frozen enemy cannot die until it plays again.
    /// </summary>
    void Update()
    {
        // 죽은 몬스터인지 처리
        if (mbDead == true)
        {
            return;
        }

        // 정지시 포지션, 로테이션 강제구현 처리
        if (mbPlay == false)
        {
            // Reapplying the snapshot every frame holds the pose against animation and physics.
            foreach (BodyPart oBodyPart in mBodyPartList)
            {
                oBodyPart.transform.rotation = oBodyPart.storedRotation;
                oBodyPart.transform.position = oBodyPart.storedPosition;
            }

            // 피격당한 몬스터 정지 모션 시간 처리
            if (mfStopMotionTime > 0)
            {
                // Hit-stop counts down only while frozen and unfreezes through Play.
                mfStopMotionTime -= Time.smoothDeltaTime;
                if (mfStopMotionTime <= 0)
                {
                    mfStopMotionTime = 0; 
                    Play();
                }
            }
            // Nothing else runs while frozen, including cooldowns and bomb countdowns.
            return;
        }

        // HP가 다되면 죽이기
        if (miHP <= 0)
        {
            // Dead switches to physics mode and sets mbDead, but the rest of this frame still
            // runs.
            Dead();
        }
        
        // Alive time feeds the AliveTime skill condition.
        mfAliveTime += Time.smoothDeltaTime;

        // 붉게 변하는 시간 처리
        if (mSMRenderer && mfDamageColorTime > 0)
        {
            // The red tint is reapplied every frame while the timer runs and reset to white when
            // it ends.
            mfDamageColorTime -= Time.smoothDeltaTime;
            mSMRenderer.material.color = mDamageColor;
            if (mfDamageColorTime <= 0)
            {
                mfDamageColorTime = 0;
                mSMRenderer.material.color = Color.white;
            }
        }

        // Map objects only run the bomb countdown; monsters run casting and cooldowns instead.
        if (mMonsterData.meType == MonsterData.Type.MapObject)
        {
            if (mMonsterData.meATKType == MonsterData.AttackType.Bomb && mbBombCountdown)
            {
                // 폭파 카운트다운 처리
                mfBombTime -= Time.smoothDeltaTime;
                // With a countdown of 5 the first frame shows "5" once the time drops below 5,
                // then "4" below 4, down to "1" below 1.
                if (mfBombTime < miBombCountdown && miBombCountdown > 0)
                {
                    PlayEffectWave(EffectWave.Type.Skill01);
                    GameManager.Instance.AddTextPanel(GameManager.TextPanelType.Type03, transform.position+new Vector3(0,0.2f,0), miBombCountdown.ToString(), 1.0f);
                    // Each shown number is decremented once, so every number appears a single
                    // time.
                    miBombCountdown--;
                }
                // 폭파
                if (mfBombTime < 0)
                {
                    // The explosion happens once the time drops below zero, about one second after
                    // "1"; the enemy is then marked dead and destroyed.
                    BombExplosion(true, true);
                    mbDead = true;
                    GameManager.Instance.mHero.UpdateEnemyList();
                    DestroyObject(gameObject);
                }
            }

        }
        else
        {
            // 스킬 캐스팅시 동작되는 부분
            if (mbPlaySkill)
            {
                // The caster keeps its cast aim, and a self-centred damage area follows the enemy
                // 0.05 above it.
                transform.rotation = mCastLookRotation;
                if (mCurEnemySkillData.meSkillTarget == EnemySkillData.SkillTarget.EnemyOriginTarget)
                {
                    Vector3 Pos = transform.position;
                    Pos.y += 0.05f;
                    if (mSkillDamageAreaGObj)
                    {
                        mSkillDamageAreaGObj.transform.position = Pos;
                    }
                }

                // Cast countdown: the gauge shrinks from 1 to 0; at zero the gauge goes and the
                // skill trigger fires, and SkillEvent ends the cast on the last hit.
                if (mfSkillCastTime > 0)
                {
                    mfSkillCastTime -= Time.smoothDeltaTime;
                    mSkillCastGauge.SetProgress(mfSkillCastTime / mCurEnemySkillData.mfCastTime);

                    // 시전이 완료되면 에니메이션 트리거 발동
                    if (mfSkillCastTime <= 0)
                    {
                        DestroyObject(mSkillCastGauge.gameObject);
                        mAnimator.SetTrigger(mSkillTrigger);
                    }
                    // The early return during the countdown also pauses cooldowns, movement and
                    // physics handling for those frames.
                    return;
                }
            }

            // 공격 쿨타임 체크
            for (int i = 0; i < mfaSkillCoolTime.Length; i++)
            {
                // Only monsters tick cooldowns, and only while not counting down a cast.
                if (mfaSkillCoolTime[i] > 0)
                {
                    mfaSkillCoolTime[i] -= Time.smoothDeltaTime;
                }
            }
        }

        // Physics mode: wait for the body to rest, hold for a while, then return to animation.
        if (mbPhysics)
        {
            // 물리속성 처리
            mfPhysicsTime += Time.smoothDeltaTime;
            // 죽은 몬스터 대기모드 처리
            if (mbHoldEnd)
            {
                // After FLYDOWN_TIME the body no longer counts as flying, and after mfHoldMaxTime
                // it goes back to animation.
                mfHoldTime += Time.smoothDeltaTime;
                if (mfHoldTime > FLYDOWN_TIME)
                {
                    mbFly = false;
                }
                if (mfHoldTime > mfHoldMaxTime)
                {
                    SetPhysicsMode(false);
                }
            }
            else
            {
                // 무한 물리모드가 아닌 경우 처리
                if (!mbEndlessPhysics)
                {
                    // With mbEndlessPhysics set none of the rest checks run, so the body stays in
                    // physics until something else changes it.
                    if (mbFly)
                    {
                        Vector3 Pos = mPelvisTransform.position;
                        float maxY = GameManager.GetRaycastMaxY(transform, Pos);
                        // A flying body rests once, after 0.15 seconds, its pelvis is within 0.2
                        // of the ground below it.
                        if (mfPhysicsTime > 0.15f && Pos.y - maxY < 0.2f)
                        {
                            mbHoldEnd = true;
                            mfHoldTime = 0;
                        }
                    }
                    else
                    {
                        // A body that is not flying rests once, after 0.05 seconds, no rigidbody
                        // moves faster than 1.
                        if (mfPhysicsTime > 0.05f && GetMaxVelocityMagnitude() <= 1.0f)
                        {
                            mbHoldEnd = true;
                            mfHoldTime = 0;
                        }
                    }

                    // After 6 seconds the body is treated as resting whatever it is doing.
                    if (mfPhysicsTime > 6.0f)
                    {
                        mbHoldEnd = true;
                        mfHoldTime = 0;
                        mbFly = false;
                    }
                }
            }
        }
        else
        {
            // 몬스터인경우에만 처리한다
            if (mbRagdollBlendToAnim == false && mMonsterData.meType != MonsterData.Type.MapObject)
            {
                // Only monsters that are not blending out of ragdoll run this AI.
                AnimatorStateInfo info = mAnimator.GetCurrentAnimatorStateInfo(0);
                AnimatorTransitionInfo transInfo = mAnimator.GetAnimatorTransitionInfo(0);
                // A picked-up monster turns to the hero's Euler angles plus 90 degrees on Y.
                if (mbPickup)
                {
                    Vector3 DirVector = GameManager.Instance.mHero.transform.rotation.eulerAngles;
                    DirVector.y += 90;
                    transform.rotation = Quaternion.Euler(DirVector);
                }
                else if (transInfo.IsName(mSkillAniTransition) || info.IsName(mSkillAniState))
                {
                    // While the skill animation or its transition plays, the enemy keeps the cast
                    // aim instead of turning to the hero.
                    transform.rotation = mCastLookRotation;
                } 
                else
                {
                    // fDist is the straight distance to the hero, used for the attack range test
                    // below.
                    Vector3 DirVector = GameManager.Instance.mHero.transform.position - transform.position;
                    float fDist = DirVector.magnitude;
                    DirVector.Normalize();
                    if (mbAttack)
                    {
                        // The attack wind-up counts down, then fires "Attack1" and restarts the
                        // attack interval.
                        mfAttackDelay -= Time.smoothDeltaTime;
                        if (mfAttackDelay <= 0)
                        {
                            mAnimator.SetTrigger("Attack1");
                            mfATKIntervalTime = mMonsterData.mfATKInterval;
                            mbAttack = false;
                        }
                    }
                    else
                    {
                        // The path is queried every 0.2 seconds rather than every frame.
                        if (mfCalcPathTime > 0)
                        {
                            mfCalcPathTime -= Time.smoothDeltaTime;
                            if (mfCalcPathTime <= 0)
                            {
                                mfCalcPathTime = 0.2f;

                                mTargetPath.ClearCorners();
                                // Area mask -1 lets the path cross every NavMesh area, from the
                                // enemy to the hero's GetPos.
                                NavMesh.CalculatePath(transform.position, GameManager.Instance.mHero.GetPos(), -1, mTargetPath);
                            }
                        }
                    

                        // Movement happens only outside attack range and in the idle or run state,
                        // so other animations hold the monster in place.
                        if (fDist > mMonsterData.mfATKRange && (info.IsName("idle") || info.IsName("run")))
                        {
                            // corners[1] is the next waypoint after the start; with no path, or
                            // only one corner, the monster walks straight at the hero.
                            if (mTargetPath.corners.Length > 1)
                            {
                                DirVector = mTargetPath.corners[1] - transform.position;
                                DirVector.Normalize();
                            }
                            // mfMoveSpeed is in units per second along the chosen direction.
                            transform.position += DirVector * Time.smoothDeltaTime * mfMoveSpeed;
                            mAnimator.SetFloat("Run", 1);
                        }
                        else
                        {
                            // In range the monster stops running and, once the interval has run
                            // out, starts an attack wind-up.
                            mAnimator.SetFloat("Run", -1);
                            if (mfATKIntervalTime <= 0)
                            {
                                mbAttack = true;
                                // Random.Range(0, 99) returns 0 to 98, so with miATKDelay 30 about
                                // 30 of 99 outcomes pick the 1-second wind-up and the rest 0.2
                                // seconds.
                                if (Random.Range(0, 99) < GameManager.Instance.mCurWaveData.miATKDelay)
                                {
                                    mfAttackDelay = 1f;
                                }
                                else
                                {
                                    mfAttackDelay = 0.2f;
                                }
                            }
                        }
                    }
                    // The interval keeps counting while moving; it stops just below zero instead
                    // of running down forever.
                    if (mfATKIntervalTime >= 0)
                    {
                        mfATKIntervalTime -= Time.smoothDeltaTime;
                    }
                    // The enemy faces either the hero or the next path waypoint, flattened to the
                    // horizontal; the Y reset leaves it non-unit, which LookRotation accepts.
                    DirVector.y = 0;
                    mLookRotation = Quaternion.LookRotation(DirVector);
                    transform.rotation = mLookRotation;
                    // Skill checks run on each chasing frame with no preceding skill.
                    CheckFireSkill(-1);
                }
                // Runs for every animated monster frame, including pickup and skill frames.
                ResetWeaponTransform();
            }

            // 어택시나 들려 올라가는중에는 제외한다
            if (mbPickup == false && mbPlaySkill == false)
            {
                // Fall detection for both kinds, skipped during pickup and casting.
                Vector3 Pos = mPelvisTransform.position;
                float Y = GameManager.GetRaycastMaxY(transform, Pos);
                // physics 모드 가능
                if (Y - transform.position.y < -0.3f)
                {
                    // If the ground under the pelvis is more than 0.3 below the root, e.g. root at
                    // 1.0 and ground at 0.5, the enemy drops into physics mode with no linear
                    // drag.
                    SetDrag(0, 0.05f);
                    SetPhysicsMode(true);
                }
            }
        }
    }

    // mAnimator.SetFloat("Run", value); 달릴 때 이펙트 처리로 인하여 넣었습니다 >> 강제설정문제로 인해 1 에서 -1로 설정
    // mAnimator.SetTrigger("Attack1"); << 공격 모션
    private void LateUpdate()
    {
        // LateUpdate runs after the Animator has posed the bones, so the blend here overrides each
        // fresh animated pose.
        if (mMonsterData.meType != MonsterData.Type.MapObject && mbRagdollBlendToAnim == true)
        {
            if (miAnimBlendCount == 0)
            {
                // Start of the anim blend
                // Calculate the largest distance between the ragdoll and the stored animated body.
                Vector3 distance;
                float largestDistance = 0.0f;
                foreach (BodyPart oBodyPart in mBodyPartList)
                {
                    distance = oBodyPart.transform.position - oBodyPart.storedPosition;
                    if (distance.magnitude > largestDistance)
                    {
                        largestDistance = distance.magnitude;
                    }
                }
            }

            // Calculates a factor between 0 and 1 for lerping the rotation and position
            float blendAmount = 1.0f - (Time.time - mfRagdollEndTime) / mfAnimBlendTime;
            // Falls from 1 to 0 over mfAnimBlendTime; e.g. 0.05 seconds into a 0.2-second blend
            // gives 0.75, a pose 75 percent of the way to the stored ragdoll pose.
            blendAmount = Mathf.Clamp01(blendAmount);

            // The root is never blended, because RagdollToAnim already placed it.
            foreach (BodyPart oBodyPart in mBodyPartList)
            {
                if (oBodyPart.transform != transform)
                {
                    // Only the pelvis has its position blended; all other bones blend rotation
                    // only, which keeps limb lengths intact.
                    if (oBodyPart.transform == mPelvisTransform)
                    {
                        oBodyPart.transform.position = Vector3.Lerp(oBodyPart.transform.position, oBodyPart.storedPosition, blendAmount);
                    }

                    oBodyPart.transform.rotation = Quaternion.Slerp(oBodyPart.transform.rotation, oBodyPart.storedRotation, blendAmount);
                }
            }

            // If the ragdoll is complete, recovered disable it
            if (blendAmount == 0.0f)
            {
                // At zero the body is fully animated again and the monster AI resumes in Update.
                mbRagdollBlendToAnim = false;
                return;
            }

            // Store the number of frames we have been blending for
            miAnimBlendCount++;
        }

        // 그림자 처리
        if (mShadowGObj)
        {
            // The shadow follows the pelvis horizontally and sits 0.05 above the ground found
            // under it.
            Vector3 Pos = mPelvisTransform.position;
            float maxY = GameManager.GetRaycastMaxY(transform, Pos);

            // 1m 차이나면 알파값 60% 정도는 차이나도록 처리한다!
            float fAlpha = 0.4f - ((Pos.y-maxY)/6);
            // Alpha is 0.4 minus height/6, e.g. a pelvis 1.2 above the ground gives 0.2, and from
            // 2.4 upward the shadow is fully clear.
            if (fAlpha < 0.0f)
            {
                fAlpha = 0.0f;
            }
            Pos.y = maxY + 0.05f;

            mShadowGObj.transform.position = Pos;
            MeshRenderer oRenderer = mShadowGObj.GetComponent<MeshRenderer>();
            // The shadow is always black; only its alpha changes with height.
            oRenderer.material.color = new Color(0, 0, 0, fAlpha);
        }
    }
}
