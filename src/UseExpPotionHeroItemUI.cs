/*
 * Hold-to-repeat exp button: pressing schedules ClickExpUpButton after 0.5 s and then every 0.1 s
 * until release cancels it, so a one-second hold makes about six HeroExpUp calls with miIndex and
 * miHeroIndex.
 */
using UnityEngine;

public class UseExpPotionHeroItemUI : MonoBehaviour {
	public UseExpPotionPopupUI mUseExpPotionPopupUI = null;
	public int miIndex = 0;
	public int miHeroIndex = 0;

	bool mbPressedExpUpButton = false;

	public void PressExpUpButton()
	{
		mbPressedExpUpButton = true;
		InvokeRepeating("ClickExpUpButton", 0.5f, 0.1f);
	}

	public void ReleaseExpUpButton()
	{
		mbPressedExpUpButton = false;
		CancelInvoke("ClickExpUpButton");
	}

	public void ClickExpUpButton()
	{
		mUseExpPotionPopupUI.HeroExpUp(miIndex, miHeroIndex);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
