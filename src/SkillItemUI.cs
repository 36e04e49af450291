using UnityEngine;

public class SkillItemUI : MonoBehaviour {
	public HeroManageUI mHeroManageUI = null;
	public int miIndex = 0;

	/// <summary>
	/// miIndex is passed on unchanged; HeroManageUI decides what the index refers to.
	/// </summary>
	public void ClickSkillItem()
	{
		mHeroManageUI.ShowSkillInfo(miIndex);
	}

	public void ClickSkillLevelUp()
	{
		mHeroManageUI.SkillLevelUp(miIndex);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
