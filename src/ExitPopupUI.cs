/*
 * Drives the quit confirmation popup: Awake fills its labels from LM lookups, and Show moves it
 * under the UI root. OK quits the application, while Cancel or the back key asks GameManager to
 * hide the popup.
 */
using UnityEngine;

public class ExitPopupUI : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{
		if( GameManager.Instance.GetBackKeyDown( gameObject ) )
		{
			ClickCancelButton();
		}
	}

	public void ClickOKButton()
	{
		Application.Quit();
	}

	public void ClickCancelButton()
	{
		GameManager.Instance.HideExitPopup();
	}

	public void Show()
	{
		// Position and scale are reset after reparenting so the popup sits centred at unit scale
		// under the root.
		transform.parent = GameObject.Find("/UI Root").transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
	}

	void Awake()
	{
		UILabel oLabel;

		oLabel = transform.FindChild("TitleSprite/TextLabel").GetComponent<UILabel>();	
		oLabel.text = LM.GetDic("알림");

		oLabel = transform.FindChild("MsgLabel").GetComponent<UILabel>();	
		oLabel.text = LM.GetMsg(LM.EXIT_MSG);

		oLabel = transform.FindChild("OKButton/NameLabel").GetComponent<UILabel>();	
		oLabel.text = LM.GetDic("확인");

		oLabel = transform.FindChild("CancelButton/NameLabel").GetComponent<UILabel>();	
		oLabel.text = LM.GetDic("취소");
	}
}
