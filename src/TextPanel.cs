/*
 * Floating text pinned to a world point. SetText places the panel at that point's UI screen
 * position and scales the label font. Update does nothing until SetText has cached the UIPanel.
 */
using UnityEngine;

public class TextPanel : MonoBehaviour {
    protected UIPanel mUIPanel = null;
	protected Vector3 mWorldPos = Vector3.zero;
	protected float mfTime = 0;

	public void SetText(Vector3 WorldPos, string Text, float fScale)
	{
		mWorldPos = WorldPos;
		Vector3 ScreenPos = GameManager.Instance.WorldToUIScreenPos(WorldPos);
		transform.localPosition = ScreenPos;
		
		mUIPanel = GetComponent<UIPanel>();
		
		UILabel oUILabel = GetComponentInChildren<UILabel>();
		// The scaled size is truncated to int: 20 * 1.5 gives 30.
		oUILabel.fontSize = (int)((float)oUILabel.fontSize*fScale);
        oUILabel.text = Text;
		
		mfTime = 0;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(mUIPanel)
		{
			mfTime += Time.smoothDeltaTime;

			#region 박스
            // For the first 0.3 s the panel tracks the point while its scale shrinks from 1 to
            // 0.5.
            if (mfTime < 0.3f)
            {
                float fRate = mfTime / 0.3f;

                Vector3 ScreenPos = GameManager.Instance.WorldToUIScreenPos(mWorldPos);
				transform.localPosition = ScreenPos;
				
				float fScale = Mathf.Lerp (1f, 0.5f, fRate);
				Vector3 vScale = new Vector3(fScale, fScale, 0);
				transform.localScale = vScale;
            }
            else
            {
				// After that it rises and fades: at mfTime 0.65, fRate is 0.5, so it sits 25 units
				// up with alpha 0.5.
				float fRate = (mfTime-0.3f) / 0.7f;
				
				Vector3 ScreenPos = GameManager.Instance.WorldToUIScreenPos(mWorldPos);
				ScreenPos.y += Mathf.Lerp (0f, 50f, fRate);
				transform.localPosition = ScreenPos;
				
                transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                mUIPanel.alpha = 1.0f - fRate;
            }
			#endregion
		}
	}
}
