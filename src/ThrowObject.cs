/*
 * Delayed attack placed at a target point. Update counts mfAttackTime down and acts in the frame
 * it reaches zero or below. With an owning Enemy it damages the hero only inside mfAttackRange;
 * without one it calls BombExplosion here. Both paths play the EffectWave's Attack01 clip.
 */
using UnityEngine;

public class ThrowObject : MonoBehaviour {

	public float	mfGenDelay = 0;
	public float	mfAttackTime = 0;
	float			mfAttackRange = 0;

	Enemy mEnemy = null;
	EnemySkillData mEnemySkillData = null;

	/// <summary>
	/// Awake has already cleared the enemy references, so an object given no enemy here takes the
	/// bomb path.
	/// </summary>
	public void SetData(Vector3 TargetPos, float fAttackRange, Enemy oEnemy, EnemySkillData oEnemySkillData)
	{
		transform.position = TargetPos;
		mfAttackRange = fAttackRange;

		mEnemy = oEnemy;
		mEnemySkillData = oEnemySkillData;
	}

	void Awake()
	{
		mEnemy = null;
		mEnemySkillData = null;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The countdown pauses while there is no hero.
		if(GameManager.Instance.mHero)
		{
			// Once the time has gone negative this block is skipped, so the attack does not
			// repeat.
			if(mfAttackTime >= 0)
			{
				mfAttackTime -= Time.deltaTime;

				if(mfAttackTime <= 0)
				{
					Vector3 HeroVector = GameManager.Instance.mHero.transform.position - transform.position;

					if(mEnemy)
					{
						if(HeroVector.magnitude<mfAttackRange)
						{
							GameManager.Instance.mHero.Damage(mEnemy, mEnemySkillData.miSkillATKRate, mEnemySkillData);
							EffectWave oEffectWave = GetComponent<EffectWave>();
							SoundManager.Instance.PlayEffectWave(oEffectWave.Attack01);
						}
					}
					else
					{
						EffectWave oEffectWave = GetComponent<EffectWave>();
						GameManager.Instance.BombExplosion(transform.position, mfAttackRange, 0.8f, 1.5f, true, DEF.BOMB_NORMAL_PERCENTDAMAGE, DEF.BOMB_ELETE_PERCENTDAMAGE, DEF.BOMB_BOSS_PERCENTDAMAGE, DEF.BOMB_HERO_PERCENTDAMAGE, true);
						SoundManager.Instance.PlayEffectWave(oEffectWave.Attack01);
					}
				}
			}
		}
	}
}
