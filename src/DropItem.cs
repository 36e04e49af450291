/*
 * A pickup dropped in the field. One second after spawning, if the hero is within its gain range,
 * it flies toward the hero. On reaching the hero it records either an item box or gold, plays its
 * pickup sound and destroys itself.
 */
using UnityEngine;

public class DropItem : MonoBehaviour {
	
	public DropItemType	meType;
	public int			miValue;
	public	AudioClip m_DropAudioClip;
	public	AudioClip m_GetAudioClip;

	private float	mfDropTime;


	// Use this for initialization
	void Start () {
		if (m_DropAudioClip) {
			SoundManager.Instance.PlayEffectWave (m_DropAudioClip);
		}
		mfDropTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		Hero hero = GameManager.Instance.mHero;
		AnimatorStateInfo info = hero.mAnimator.GetCurrentAnimatorStateInfo(0);

		Vector3 itemToHeroPosDir = hero.transform.position - this.transform.position;
		mfDropTime += Time.deltaTime;

		// Before one second has passed nothing happens, even in range; gold dropped right beside
		// the hero still waits a full second.
		if(mfDropTime > 1.0f && itemToHeroPosDir.magnitude < hero.mfItemGainRange) {
			if (itemToHeroPosDir.magnitude < 0.5f) {
				// UI 에서는 가까이는 확인하자.
				if(meType == DropItemType.ItemBox) {
					EnemyDropItem dropItem = new EnemyDropItem();
					dropItem.miWaveIndex = GameManager.Instance.miWaveIndex;

					// Here miValue picks the box grade (0 Normal, 1 Elite, 2 Boss), while in the
					// gold branch it is the amount added.
					if(miValue == 0) {
						dropItem.meEnemyGrade = EnemyGrade.Normal;
					} else if(miValue == 1) {
						dropItem.meEnemyGrade = EnemyGrade.Elite;
					} if(miValue == 2) {
						dropItem.meEnemyGrade = EnemyGrade.Boss;
					}

					GameManager.Instance.mFieldEnemyDropItemList.Add(dropItem);

					if (m_GetAudioClip) {
						SoundManager.Instance.PlayEffectWave (m_GetAudioClip);
					}
				} else {
					GameManager.Instance.miFieldGold += miValue;

					if (m_GetAudioClip) {
						SoundManager.Instance.PlayEffectWave (m_GetAudioClip);
					}
				}

				DestroyObject(this.gameObject);
			} else {
				// 심볼의 움직임 (유저방향으로 Charactor는 py 가 0.2 위에서 시작한다)
				itemToHeroPosDir.Normalize();
				// The normalized direction times 6 gives a speed of 6 units per second; at 0.02 s
				// per frame the item moves 0.12 units.
				itemToHeroPosDir *= 6;
				this.transform.position += itemToHeroPosDir * Time.deltaTime;
			}
		}
	}
}
