/*
 * Moves an enemy shot along mDirVector, scaled by frame time, and once it is within 0.2 units of
 * the hero's pelvis it damages the hero with its enemy, rate and skill data and then destroys
 * itself.
 */
using UnityEngine;

public class ShotObject : MonoBehaviour
{
	public Enemy mEnemy = null; 
	public int miATKRate = 0;
	public EnemySkillData mEnemySkillData = null;
	public Vector3 mDirVector = Vector3.zero;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.position += mDirVector * Time.deltaTime;
		if ((GameManager.Instance.mHero.mPelvisTransform.position - transform.position).magnitude < 0.2f)
		{
			GameManager.Instance.mHero.Damage(mEnemy, miATKRate, mEnemySkillData);
			Object.DestroyObject( this.gameObject, 0f );
		}
	}
}
