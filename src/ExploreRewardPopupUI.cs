/*
 * Show fills the popup from the dungeon data and its reward, and puts one item cell per reward
 * item in the grid. Awake sets the localized title and button text. The OK button or the back key
 * closes the popup through GameManager.
 */
using UnityEngine;

/// <summary>
/// The end of an expedition (GameManager.ShowExploreRewardPopup): the dungeon, the hero that went,
/// the gold and exp and the items it brought back. The rewards have already been given.
/// </summary>
public class ExploreRewardPopupUI : MonoBehaviour
{
	public void ClickOKButton()
	{
		GameManager.Instance.HideExploreRewardPopup();
	}

	public void Show( ExploreDungeonData oExploreDungeonData, ExploreDungeonReward oExpDungeonReward )
	{
		// Setting the parent keeps the world transform, so the local position and scale are reset
		// right after it.
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oLabel = transform.FindChild( "NameLabel" ).GetComponent<UILabel>();
		oLabel.text = oExploreDungeonData.mName;

		// The popup opens before the dungeon lets its hero go.
		HeroData oHeroData = oExploreDungeonData.mHeroData;
		UITexture oHeroTexture = transform.FindChild( "Hero/Icon" ).GetComponent<UITexture>();
		oHeroTexture.mainTexture = Resources.Load( "UI/Static Sprite/Unit_Photo/" + oHeroData.mPrefabName ) as Texture;
		oLabel = transform.FindChild( "Hero/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = oHeroData.mName;
		oLabel = transform.FindChild( "Hero/LevelLabel" ).GetComponent<UILabel>();
		// The level is worked out from the hero's exp through the exp table, not stored.
		oLabel.text = "Lv." + GameManager.Instance.mExpTable.GetHeroLevel( oHeroData.miExp );

		// As in ExploreDungeonUI.EndRewardExploreDungeon, an expedition that brought items back
		// succeeded.
		oLabel = transform.FindChild( "ResultLabel" ).GetComponent<UILabel>();
		if ( oExpDungeonReward.mItemList.Count > 0 )
		{
			oLabel.text = LM.GetDic( "탐험 성공" );
		}
		else
		{
			oLabel.text = LM.GetDic( "탐험 실패" );
		}

		oLabel = transform.FindChild( "RewardGoldText" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "보상 골드" ) + " : " + oExpDungeonReward.miGold;
		oLabel = transform.FindChild( "RewardExpText" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "보상 경험치" ) + " : " + oExpDungeonReward.miHeroExp;

		GameObject ItemPrefab = Resources.Load<GameObject>( "UI/Prefab/Item" );
		GameObject ScrollViewGObj = transform.FindChild( "ScrollView" ).gameObject;
		GameObject GridGObj = ScrollViewGObj.transform.FindChild( "Grid" ).gameObject;
		foreach ( Item oItem in oExpDungeonReward.mItemList )
		{
			// Each reward item gets a new cell under the grid, with its icon set as enabled.
			GameObject ItemGObj = (GameObject)Instantiate( ItemPrefab );
			ItemGObj.transform.parent = GridGObj.transform;
			ItemGObj.transform.localPosition = Vector3.zero;
			ItemGObj.transform.localScale = Vector3.one;
			GameManager.Instance.SetItemIcon( ItemGObj, oItem, GameManager.SetItemIconEnableType.Enable );

			oLabel = ItemGObj.transform.FindChild( "StatusLabel" ).GetComponent<UILabel>();
			// Only stacks show a count: a count of 3 shows a yellow 3, and a single item leaves
			// the label blank.
			if ( oItem.miCount > 1 )
			{
				oLabel.text = "[ffff00]" + oItem.miCount + "[-]";
			}
			else
			{
				oLabel.text = string.Empty;
			}
		}
		// Both calls come after every cell exists: the grid lays out the new cells, and the scroll
		// view then goes back to its start.
		GridGObj.GetComponent<UIGrid>().Reposition();
		ScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "탐험 보상" );

		oLabel = transform.FindChild( "OKButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
	}

	void Update()
	{
		// The back key closes the popup the same way the OK button does.
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickOKButton();
		}
	}
}
