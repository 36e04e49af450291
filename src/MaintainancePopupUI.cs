/*
 * Shows a notice popup with a fixed title, message and OK label, all set through LM.GetDic in
 * Awake. Show hangs it under "/UI Root" at unit scale.
 */
using UnityEngine;

/// <summary>
/// Shown when the server answers that it is under maintenance (error -3040).
/// </summary>
public class MaintainancePopupUI : MonoBehaviour
{
	/// <summary>
	/// The OK button and the back key both close it through GameManager.HideMaintainancePopup.
	/// </summary>
	public void ClickOKButton()
	{
		GameManager.Instance.HideMaintainancePopup();
	}

	public void Show()
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "알림" );

		oLabel = transform.FindChild( "MsgLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "서버 점검 중입니다." );

		oLabel = transform.FindChild( "OKButton/NameLabel" ).GetComponent<UILabel>();
		oLabel.text = LM.GetDic( "확인" );
	}

	void Update()
	{
		if ( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickOKButton();
		}
	}
}
