using UnityEngine;

/// <summary>
/// Shown while a request is on its way (GameManager.ShowWaitingPopup); GameManager removes it
/// when the reply comes. It has no button and is not on the focus stack.
/// </summary>
public class WaitingPopupUI : MonoBehaviour
{
	public void Show( string Msg )
	{
		transform.parent = GameObject.Find( "/UI Root" ).transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;

		UILabel oLabel = transform.FindChild( "MsgLabel" ).GetComponent<UILabel>();
		oLabel.text = Msg;
	}
}
