using UnityEngine;

/// <summary>
/// One row of a SelectItemPopupUI list. miIndex is the row's place in the list and miValue what
/// the popup's result callback receives (ExploreDungeonUI gives a hero table index or a ticket
/// list index).
/// </summary>
public class SelectItemUI : MonoBehaviour
{
	public SelectItemPopupUI mSelectItemPopupUI;
	public int miIndex;
	public int miValue;

	public void ClickSelectItem()
	{
		mSelectItemPopupUI.SelectItem( miValue );
	}
}
