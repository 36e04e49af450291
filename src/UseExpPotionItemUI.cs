using UnityEngine;

public class UseExpPotionItemUI : MonoBehaviour {
	public UseExpPotionPopupUI mUseExpPotionPopupUI = null;
	public int miIndex = 0;

	/// <summary>
	/// Passes on only miIndex; the popup decides what selecting it means.
	/// </summary>
	public void ClickUseExpPotionItem()
	{
		mUseExpPotionPopupUI.SelectItem(miIndex);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
