using UnityEngine;

public class ExploreDungeonItemUI : MonoBehaviour 
{
	public ExploreDungeonUI mExploreDungeonUI;
	public int miIndex;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	/// <summary>
	/// The button handler for this entry. miIndex tells the parent UI which dungeon was chosen.
	/// </summary>
	public void ClickExploreDungeonItem()
	{
		mExploreDungeonUI.SetCurExploreDungeonData(miIndex);
	}
}
