using UnityEngine;

/// <summary>
/// One row of a MailPopupUI list: the mail it shows, which its get button takes.
/// </summary>
public class MailItemUI : MonoBehaviour
{
	public MailPopupUI mMailPopupUI;
	public Mail mMail;

	public void ClickGetButton()
	{
		mMailPopupUI.GetMail( this );
	}
}
