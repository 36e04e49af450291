/*
 * Shows the notice popup. Show attaches it under the UI root, Awake sets the localized title and
 * close label, and both the close button and the back key close it through GameManager.
 */
using UnityEngine;

/// <summary>
/// The notice opened from the option popup's Notice button.
/// </summary>
public class NoticePopupUI : MonoBehaviour
{
	public void ClickCloseButton()
	{
		GameManager.Instance.HideNoticePopup();
	}

	public void Show()
	{
		// Reparenting keeps the world transform, so position and scale are reset to centre it at
		// the root's scale.
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "공지사항" );

		oLabel = transform.FindChild( "CloseButton/NameLabel" ).GetComponent<UILabel>();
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
