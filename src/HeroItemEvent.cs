using UnityEngine;

public class HeroItemEvent : MonoBehaviour
{

	public uint miHeroCode;

	public HeroItemEvent()
	{

	}

	public void ClickHeroSelectButton(GameObject HeroItem)
	{
		// Reads the code from the clicked card's own component, so one handler can serve every
		// hero card.
		HeroItemEvent heroItem = HeroItem.GetComponent<HeroItemEvent>();

		GameManager.Instance.miHeroCode = heroItem.miHeroCode;

		// Runs after the code is stored, so the lobby screen sees the chosen hero.
		MainRootUI.HideAllShowUI(MainRootUI.UIType.Lobby);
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
