/*
 * Button handlers for a test panel. Each one forwards a fixed set of arguments to GameManager to
 * spawn a monster wave, spawn a boss, throw an object or fire a skill at all enemies. No state is
 * kept, and Start and Update are empty.
 */
using UnityEngine;

public class DebugUI : MonoBehaviour
{
	public void ClickM1Button()
	{
		// Wave buttons pass their number minus one as the wave index, so M1 spawns wave 0 and M16
		// spawns wave 15; every wave call passes true as the second argument.
		GameManager.Instance.AddMonsterWave (0, true);
	}

	public void ClickM2Button()
	{
		GameManager.Instance.AddMonsterWave (1, true);
	}

	public void ClickM3Button()
	{
		GameManager.Instance.AddMonsterWave (2, true);
	}

	public void ClickM4Button()
	{
		GameManager.Instance.AddMonsterWave (3, true);
	}

	public void ClickM5Button()
	{
		GameManager.Instance.AddMonsterWave (4, true);
	}

	public void ClickM6Button()
	{
		GameManager.Instance.AddMonsterWave (5, true);
	}

	public void ClickM7Button()
	{
		GameManager.Instance.AddMonsterWave (6, true);
	}

	public void ClickM8Button()
	{
		GameManager.Instance.AddMonsterWave (7, true);
	}

	public void ClickM9Button()
	{
		GameManager.Instance.AddMonsterWave (8, true);
	}

	public void ClickM10Button()
	{
		GameManager.Instance.AddMonsterWave (9, true);
	}

	public void ClickM11Button()
	{
		GameManager.Instance.AddMonsterWave (10, true);
	}

	public void ClickM12Button()
	{
		GameManager.Instance.AddMonsterWave (11, true);
	}

	public void ClickM13Button()
	{
		GameManager.Instance.AddMonsterWave (12, true);
	}

	public void ClickM14Button()
	{
		GameManager.Instance.AddMonsterWave (13, true);
	}

	public void ClickM15Button()
	{
		GameManager.Instance.AddMonsterWave (14, true);
	}

	public void ClickM16Button()
	{
		GameManager.Instance.AddMonsterWave (15, true);
	}

	/// <summary>
	/// M17 throws an object instead of spawning a wave, so no button spawns wave 16.
	/// </summary>
	public void ClickM17Button()
	{
		GameManager.Instance.AddThrowObject (-1, 3, 1.5f, 20, 0.4f);
	}
	public void ClickM18Button()
	{
		// M18 follows the number-minus-one rule and spawns wave 17.
		GameManager.Instance.AddMonsterWave (17, true);
	}


	/* ************************ */
	/* Boss
	/* ************************ */
	public void ClickB1Button()
	{
		// Boss buttons pass their number minus one as the first argument and 1 as the second, so
		// B7 requests boss 6.
		GameManager.Instance.AddBoss (0,1);
	}

	public void ClickB2Button()
	{
		GameManager.Instance.AddBoss (1,1);
	}

	public void ClickB3Button()
	{
		GameManager.Instance.AddBoss (2,1);
	}

	public void ClickB4Button()
	{
		GameManager.Instance.AddBoss (3,1);
	}

	public void ClickB5Button()
	{
		GameManager.Instance.AddBoss (4,1);
	}

	public void ClickB6Button()
	{
		GameManager.Instance.AddBoss (5,1);
	}

	public void ClickB7Button()
	{
		GameManager.Instance.AddBoss (6,1);
	}

	/* ************************ */
	/* Skill
	/* ************************ */
	public void ClickS1Button()
	{
		// Skill buttons pass their number minus one, so S1 through S5 give 0 through 4.
		GameManager.Instance.FireSkillAllEnemy (0);
	}

	public void ClickS2Button()
	{
		GameManager.Instance.FireSkillAllEnemy (1);
	}

	public void ClickS3Button()
	{
		GameManager.Instance.FireSkillAllEnemy (2);
	}

	public void ClickS4Button()
	{
		GameManager.Instance.FireSkillAllEnemy (3);
	}

	public void ClickS5Button()
	{
		GameManager.Instance.FireSkillAllEnemy (4);
	}


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
