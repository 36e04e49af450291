/*
 * Pause popup that sets Time.timeScale back to 1 before either resuming or leaving for the lobby,
 * and treats the back key as resume.
 */
using UnityEngine;


public class PausePopupUI : MonoBehaviour
{
    public PausePopupUI()
    {

    }

    /// <summary>
    /// Time.timeScale is global, so it is reset here; another value would carry into the resumed
    /// game.
    /// </summary>
    public void ClickContinueButton()
    {
        Time.timeScale = 1;

        GameManager.Instance.HidePausePopup();
    }

    /// <summary>
    /// Reset before loading the lobby, since Time.timeScale keeps its value across scene loads.
    /// </summary>
    public void ClickExitButton()
    {
        Time.timeScale = 1;

        GameManager.Instance.LoadMain( MainRootUI.UIType.Lobby );
    }

    void Awake()
    {     
        UILabel oTitleLabel = transform.FindChild( "TitleSprite/TextLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "일시 정지" );

        oTitleLabel = transform.FindChild( "ContinueButton/NameLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "계속 하기" );
     
        oTitleLabel = transform.FindChild( "ExitButton/NameLabel" ).GetComponent< UILabel >();

        oTitleLabel.text = LM.GetDic( "나가기" );
    }

    /// <summary>
    /// Parented under UI Root with local position and scale reset, because reparenting keeps the
    /// world transform.
    /// </summary>
    public void Show()
    {        
        transform.parent = GameObject.Find( "/UI Root" ).transform;

        transform.localPosition = Vector3.zero;

        transform.localScale = Vector3.one;
    }

    void Start()
    {
    }

    void Update()
    {
        if( GameManager.Instance.GetBackKeyDown( gameObject ) )
        {
            ClickContinueButton();
        }
    }
}
