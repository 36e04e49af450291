using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sits on "UI Root" of the Main scene. Awake finds the screens among its children and keeps them
/// in the statics; HideAllShowUI shows one screen and hides the others.
/// </summary>
public class MainRootUI : MonoBehaviour
{
	public enum UIType
	{
		Lobby,
		HeroManage,
		HeroManageEnhance,
		HeroManageCombine,
		HeroManageEvolve,
		Inventory,
		Shop,
		DailyDungeon,
		ExploreDungeon,
	}

	public static GameObject mLobbyUI;
	public static GameObject mHeroManageUI;
	public static GameObject mInventoryUI;
	public static GameObject mShopUI;
	public static GameObject mDailyDungeonUI;
	public static GameObject mExploreDungeonUI;
	public static GameObject mResourceUI;

	/// <summary>
	/// The screen of the type is shown and its Init runs; the other screens are hidden. The shown
	/// screen becomes the only entry of the focus stack, so the back key reaches it.
	/// </summary>
	public static void HideAllShowUI( UIType eUIType )
	{
		mLobbyUI.SetActive( false );
		mHeroManageUI.SetActive( false );
		mInventoryUI.SetActive( false );
		mShopUI.SetActive( false );
		mDailyDungeonUI.SetActive( false );
		mExploreDungeonUI.SetActive( false );

		GameManager.Instance.ClearUIFocusStack();

		if ( eUIType == UIType.Lobby )
		{
			mLobbyUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mLobbyUI );
			mLobbyUI.GetComponent<LobbyUI>().Init();
		}
		else if ( eUIType == UIType.HeroManage || eUIType == UIType.HeroManageEnhance || 
				  eUIType == UIType.HeroManageCombine || eUIType == UIType.HeroManageEvolve )
		{
			mHeroManageUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mHeroManageUI );
			mHeroManageUI.GetComponent<HeroManageUI>().Init( eUIType );
		}
		else if ( eUIType == UIType.Inventory )
		{
			mInventoryUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mInventoryUI );
			mInventoryUI.GetComponent<InventoryUI>().Init();
		}
		else if ( eUIType == UIType.Shop )
		{
			mShopUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mShopUI );
			mShopUI.GetComponent<ShopUI>().Init();
		}
		else if ( eUIType == UIType.DailyDungeon )
		{
			mDailyDungeonUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mDailyDungeonUI );
			mDailyDungeonUI.GetComponent<DailyDungeonUI>().Init();
		}
		else if ( eUIType == UIType.ExploreDungeon )
		{
			mExploreDungeonUI.SetActive( true );
			GameManager.Instance.PushUIFocus( mExploreDungeonUI );
			mExploreDungeonUI.GetComponent<ExploreDungeonUI>().Init();
		}

		// 재화 표시
		GameManager.Instance.UpdateResourceInfo();
	}

	void Awake()
	{
		mLobbyUI			= transform.FindChild( "LobbyUI" ).gameObject;
		mHeroManageUI		= transform.FindChild( "HeroManageUI" ).gameObject;
		mInventoryUI		= transform.FindChild( "InventoryUI" ).gameObject;
		mShopUI				= transform.FindChild( "ShopUI" ).gameObject;
		mDailyDungeonUI		= transform.FindChild( "DailyDungeonUI" ).gameObject;
		mExploreDungeonUI	= transform.FindChild( "ExploreDungeonUI" ).gameObject;
		mResourceUI			= transform.FindChild( "ResourceUI" ).gameObject;

		// 화면은 HideAllShowUI 가 하나씩 보여준다
		mLobbyUI.SetActive( false );
		mHeroManageUI.SetActive( false );
		mInventoryUI.SetActive( false );
		mShopUI.SetActive( false );
		mDailyDungeonUI.SetActive( false );
		mExploreDungeonUI.SetActive( false );
	}

	// Use this for initialization
	void Start ()
	{
		// 메인 씬의 배경 음악 ( 전투는 LoadBattleFieldSub 에서 바꾼다 )
		SoundManager.Instance.PlayBGM( "Lobby" );
	}
}
