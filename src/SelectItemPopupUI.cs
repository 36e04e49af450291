using UnityEngine;

/// <summary>
/// A list to pick one row from (GameManager.ShowSelectItemPopup). The caller fills the grid in
/// its MakeSelectItemListCallback with rows that carry a SelectItemUI; clicking a row closes the
/// popup and hands the row's miValue to the ResultCallback. Closing without a choice hands -1 to
/// the cancel callback.
/// </summary>
public class SelectItemPopupUI : MonoBehaviour
{
	public delegate void ResultCallback( int iValue );
	public delegate void MakeSelectItemListCallback( SelectItemPopupUI oSelectItemPopupUI, GameObject GridGObj );

	private ResultCallback mSelectItemCallback = null;
	private ResultCallback mCancelCallback = null;

	public void Show( MakeSelectItemListCallback deMakeSelectItemListCallback, ResultCallback deSelectItemCallback, ResultCallback deCancelCallback )
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		mSelectItemCallback = deSelectItemCallback;
		mCancelCallback = deCancelCallback;

		GameObject ScrollViewGObj = transform.FindChild( "ScrollView" ).gameObject;
		GameObject GridGObj = ScrollViewGObj.transform.FindChild( "Grid" ).gameObject;

		deMakeSelectItemListCallback( this, GridGObj );

		GridGObj.GetComponent<UIGrid>().Reposition();
		ScrollViewGObj.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Called by a row. The popup is hidden before the callback runs, as MsgPopupUI does.
	/// </summary>
	public void SelectItem( int iValue )
	{
		GameManager.Instance.HideSelectItemPopup();
		if ( mSelectItemCallback != null )
		{
			mSelectItemCallback( iValue );
		}
	}

	public void ClickCloseButton()
	{
		GameManager.Instance.HideSelectItemPopup();
		if ( mCancelCallback != null )
		{
			mCancelCallback( -1 );
		}
	}

	void Awake()
	{
		UILabel oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "닫기" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCloseButton();
		}
	}
}
