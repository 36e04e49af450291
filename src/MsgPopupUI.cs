/*
 * Runs a modal message popup. Awake fills the title and button captions once. Show attaches the
 * popup under the UI Root object, stores the popup type and two optional callbacks, writes the
 * message and lays out the buttons. Button clicks and the back key both ask GameManager to hide
 * the popup, then run the matching callback.
 */
using UnityEngine;

public class MsgPopupUI : MonoBehaviour 
{
    /// <summary>
    /// Set in Show; decides which buttons appear and which handler the back key triggers.
    /// </summary>
    MsgPopupType meMsgPopupType;
	MsgPopupUI.ResultCallback mOKCallback = null;
	MsgPopupUI.ResultCallback mCancelCallback = null;

    public delegate void ResultCallback();

	/// <summary>
	/// Hides first, then runs the OK callback if one was given; a null callback just closes the
	/// popup.
	/// </summary>
	public void ClickOKButton()
	{
		GameManager.Instance.HideMsgPopup();
        if (mOKCallback != null)
            mOKCallback();
	}
	
	/// <summary>
	/// Same order as OK: hide, then the cancel callback only when it is not null.
	/// </summary>
	public void ClickCancelButton()
	{
		GameManager.Instance.HideMsgPopup();
        if (mCancelCallback != null)
            mCancelCallback();
	}

    public void Show(MsgPopupType eMsgPopupType, string Msg, MsgPopupUI.ResultCallback OKCallback, MsgPopupUI.ResultCallback CancelCallback)
    {
        // Setting parent keeps the world pose, so local position and scale are reset next to
        // centre the popup at unit scale under the UI Root.
        this.transform.parent = GameObject.Find("/UI Root").transform;
        this.transform.localPosition = Vector3.zero;
        this.transform.localScale = Vector3.one;

        meMsgPopupType = eMsgPopupType;
        mOKCallback = OKCallback;
        mCancelCallback = CancelCallback;

        UILabel MsgLabel;

        MsgLabel = this.transform.FindChild("MsgLabel").GetComponent<UILabel>();
        MsgLabel.text = Msg;

        GameObject OKButtonObj;
        GameObject CancelButtonObj;

        OKButtonObj = this.transform.FindChild("OKButton").gameObject;
        CancelButtonObj = this.transform.FindChild("CancelButton").gameObject;

        if (meMsgPopupType == MsgPopupType.OK)
        {
            OKButtonObj.SetActive(true);
            CancelButtonObj.SetActive(false);
            
            // With one button, OK sits centred at x = 0, 115 units below the popup origin.
            OKButtonObj.transform.localPosition = new Vector3(0, -115, 0);
        }
        else if (meMsgPopupType == MsgPopupType.OKCancel)
        {
            OKButtonObj.SetActive(true);
            CancelButtonObj.SetActive(true);

            // Two buttons share that row symmetrically at x = -100 and 100, 200 units apart.
            OKButtonObj.transform.localPosition = new Vector3(-100, -115, 0);
            CancelButtonObj.transform.localPosition = new Vector3(100, -115, 0);
        }
    }

	void Awake()
    {
        UILabel TitleLabel;
        UILabel OKLabel;
        UILabel CancelLabel;

        TitleLabel = this.transform.FindChild("TitleLabel").GetComponent<UILabel>();
        OKLabel = this.transform.FindChild("OKButton/NameLabel").GetComponent<UILabel>();
        CancelLabel = this.transform.FindChild("CancelButton/NameLabel").GetComponent<UILabel>();

        // Captions come from LM.GetDic with fixed keys, set once here so Show only has to change
        // the message.
        TitleLabel.text = LM.GetDic("알림");
        OKLabel.text = LM.GetDic("확인");
        CancelLabel.text = LM.GetDic("취소");
    }

    void Start()
    {
    }

    void Update()
    {
        // The back key maps to OK for a one-button popup and to Cancel when both buttons are
        // shown.
        if (GameManager.Instance.GetBackKeyDown(this.gameObject))
        {
            if (meMsgPopupType == MsgPopupType.OK)
            {
                ClickOKButton();
            }
            else if (meMsgPopupType == MsgPopupType.OKCancel)
            {
                ClickCancelButton();
            }
        }
    }
}
