using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Full-screen popup that plays the enhance, combine or evolve animation and then shows the result.
/// Show must be called first; it loads the completion sound and stores the screen to restore.
/// </summary>
public class ItemUpgradePopupUI : MonoBehaviour
{
    //오디오 클립
    private AudioClip mEvolveAudioClip;
    private AudioClip mEnhanceAudioClip;
    private AudioClip mCompleteAudioClip;
    //결과 아이템
    private Item mResultItem = null;
    //Active를 False로 만들 UIRoot (자식 UI)
    private GameObject mBackUIGObj;
    /// <summary>
    /// Invoked from OKButton after the hidden UI is shown again.
    /// </summary>
    public delegate void CompleteCallback();
    private CompleteCallback mCompleteCallback;


    //OK 버튼 클릭
    public void OKButton()
    {
        // Restores what Show hid. mBackUIGObj is checked because the back UI may already be closed
        // when enhancing ran out of currency.
        GameManager.Instance.HideItemUpgradePopup();
        //히어로 Show
        GameManager.Instance.mUIHero.gameObject.SetActive(true);
        //재화 Show
        MainRootUI.mResourceUI.SetActive(true);

        //강화시 재화가 없었으면 UI를 닫았으니까 예외처리
        if(mBackUIGObj)
            mBackUIGObj.SetActive(true);
        
        if(mCompleteCallback != null)
            mCompleteCallback();
    }

    //상세 정보보기 버튼 클릭시
    public void ViewDetailsButton()
    {
        // Only combine and evolve set mResultItem; after an enhance it stays null, and that flow
        // does not show this button.
        GameManager.Instance.ShowItemPopup(0.0f, 0.0f, mResultItem, ItemPopupType.Info, MainRootUI.UIType.Lobby);
    }

    //강화 파괴 코루틴
    private IEnumerator EnhanceCoroutine(Item TargetItem, List<Item> EnhanceMaterialItemList)
    {
        //사운드 로드
        mEvolveAudioClip = Resources.Load<AudioClip>("Sound/Wave/Enhance");
        //결과 아이템 UI
        GameObject EnhanceItemGObj = transform.FindChild("Item").gameObject;
        GameManager.Instance.SetItemIcon(EnhanceItemGObj, TargetItem, GameManager.SetItemIconEnableType.Keep);
        //강화하려는 아이템 UI에 강화상태 표시
        transform.FindChild("EnhanceLabel").gameObject.SetActive(true);
        //UICamera를 정지시켜서 터치 박스 You Win.. 관련 버그를 잡음
        GameObject UICameraGObj = GameObject.Find("/UI Root/UICamera");
        // Touch input is turned off for the length of the animation and turned back on when the
        // animation finishes.
        UICameraGObj.SetActive(false);
        //강화되는 UI
        GameObject ItemUpgradeEffectGObj = transform.FindChild("ItemUpgradeEffect").gameObject;
        Camera EffectCamera = ItemUpgradeEffectGObj.transform.FindChild("3DCamera").GetComponent<Camera>();
        //이펙트 카메라 카메라에 NGUI 레이어를 보이게함
        EffectCamera.cullingMask |= (1 << (LayerMask.NameToLayer("NGUI")));
        //Resource에서 아이템 아이콘 프리팹 로드
        GameObject TDItemGObj = Resources.Load<GameObject>("UI/Prefab/3DItem");
        // Thirty fixed slots, found by the names "ID_000" to "ID_029". Materials fill them from
        // the last slot downward, so more than 30 materials would go past the array.
        Transform[] maItemTransform = new Transform[HeroManageUI.MAX_ENHANCE_COUNT];
        //강화 웨이브 플레이용
        bool[] maPlayEffectWave = new bool[HeroManageUI.MAX_ENHANCE_COUNT];
        for (int i = 0; i < maItemTransform.Length; i++)
        {
            // The format {0:0##} always pads to three digits, giving, for example, ID_007.
            maItemTransform[i] = ItemUpgradeEffectGObj.transform.FindChild(string.Format("ID_{0:0##}", i));
            maPlayEffectWave[i] = false;
        }
        //강화 재료 아이템 강화 이펙트 UI에 세팅
        for (int i = 0; i < EnhanceMaterialItemList.Count; i++)
        {
            Item oItem = EnhanceMaterialItemList[i];
            GameObject ItemGObj = (GameObject)Instantiate(TDItemGObj);
            // The first material goes into slot 29, the second into slot 28, and so on.
            ItemGObj.transform.parent = maItemTransform[(maItemTransform.Length - 1) - i];
            ItemGObj.transform.localPosition = Vector3.zero;
            ItemGObj.transform.localRotation = Quaternion.identity;
            ItemGObj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            
            GameManager.Instance.SetItemIcon(ItemGObj, oItem, GameManager.SetItemIconEnableType.Enable);
        }

        //소재 아이템 강화치 합 구하기
        int iEnhance = GameManager.Instance.mItemGradeTable.GetEnhanceValue(EnhanceMaterialItemList);
        //강화치 Start
        float fStartEnhance = TargetItem.GetEnhanceProgress(0);
        //강화치 End
        float fEndEnhance = fStartEnhance;
        //강화 % 표시 라벨
        UILabel oUILabel = transform.FindChild("EnhanceLabel").GetComponent<UILabel>();
        float fEnhanceTime = 2.0f; //2초동안 강화
        //강화 횟수
        int iEnhanceCount = 1;
        //강화치
        int iEnhancePercent = 0;
        // Runs for about 2 seconds. Lerp(end, start, t) with t falling from 1 to 0 moves the label
        // from start toward an end value that keeps rising as each material lands.
        while (fEnhanceTime > 0.0f)
        {
            //Start~End 사이를 Lerp를 하는 것이 아니라 {(현재시간 / 강화시간), (0~강화횟수 / 강화개수)} Lerp를 하게되면 현재 시간이 강화 개수의 비율의 변화가 중간에 끼기 때문에 0% -> 100%로 한번에 올라가지 않고 중간에 끊어짐
            iEnhancePercent = (int)((Mathf.Lerp(fEndEnhance, fStartEnhance, fEnhanceTime / 2.0f)) * 100);
            // Shows the value computed before the yield, so the label trails by one frame.
            oUILabel.text = iEnhancePercent.ToString(); //이전 Frame 강화치 표시
            yield return null;
            fEnhanceTime -= Time.deltaTime;
            // Only slots that hold a material are checked; each one plays the sound and raises the
            // target once, when its z drops below 1.5.
            for (int i = 0; i < maItemTransform.Length; i++)
            {
                if (maItemTransform[i].childCount > 0)
                {
                    //z축 값이 1.5f보다 작으면 1.5에서부터 0까지 Lerp하는 동안 다수 코루틴 때문에 사운드가 겹쳐서 사운드 짤림 -> 한번만 Sound Play하도록 수정
                    if ((maItemTransform[i].localPosition.z < 1.5f) && !maPlayEffectWave[i])
                    {
                        SoundManager.Instance.PlayEffectWave(mEvolveAudioClip);
                        maPlayEffectWave[i] = true;
                        //분자값을 곱셈보다는 뺄셈으로 처리한 이유는 PlayEffectWave가 너무 빠르게 연타가 되는데 다른 코루틴에서는 Lerp를 하면서 로컬좌표를 바꾸고 있는 도중에 출력하는 사운드가
                        //한 FPS(약 0.04초) 정도 늦어버려서 겹쳐져서 짤리게 되었음. 그래서 PlayEffectWave 한번마다 강화치 비율을 한번씩 끌어올려서 연타로 사운드가 출력되더라도
                        //사운드 짤림이 덜 발생하도록 수정
                        fEndEnhance = TargetItem.GetEnhanceProgress((iEnhance * iEnhanceCount) / (EnhanceMaterialItemList.Count));
                        iEnhanceCount++;
                    }
                }
            }
        }
        // Touch input and the culling mask are restored before the result is shown.
        UICameraGObj.SetActive(true);
        //이펙트 카메라 카메라에 NGUI 레이어를 보이지 않게 꺼버림
        EffectCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("NGUI")));

        //최대값으로 강제 갱신(마지막 강화 횟수를 곱연산 하지 않았기 때문)
        iEnhancePercent = (int)(fEndEnhance * 100);
        oUILabel.text = iEnhancePercent.ToString();
        //결과
        oUILabel = transform.FindChild("ResultLabel").GetComponent<UILabel>();
        oUILabel.gameObject.SetActive(true);
        oUILabel.text = LM.GetDic("강화 성공");
        //확인 버튼 활성화
        GameObject OKButtonGObj = transform.FindChild("OKButton").gameObject;
        OKButtonGObj.SetActive(true);
        // With no details button in the enhance flow, the OK button is centered.
        OKButtonGObj.transform.localPosition = new Vector3(0, -280);
        //완료 사운드
        SoundManager.Instance.PlayEffectWave(mCompleteAudioClip);
        //이펙트 비활성화
        for (int i = 2; i < ItemUpgradeEffectGObj.transform.childCount; i++)
        {
            ItemUpgradeEffectGObj.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    //습합/진화 코루틴
    private IEnumerator CombineEvolveCoroutine(Item TargetItem, Item MaterialItem, uint iCombineItemCode)
    {
        //사운드 로드
        mEvolveAudioClip = Resources.Load<AudioClip>("Sound/Wave/Evolve");
        mEnhanceAudioClip = Resources.Load<AudioClip>("Sound/Wave/Enhance");
        //결과 아이템 UI
        GameObject TargetItemGObj = transform.FindChild("Item").gameObject;
        GameManager.Instance.SetItemIcon(TargetItemGObj, TargetItem, GameManager.SetItemIconEnableType.Keep);
        //습합/진화 UI
        GameObject MaterialItemGObj = transform.FindChild("MaterialItem").gameObject;
        MaterialItemGObj.SetActive(true);
        GameManager.Instance.SetItemIcon(MaterialItemGObj, MaterialItem, GameManager.SetItemIconEnableType.Keep);
        //UICamera를 정지시켜서 터치 박스 You Win.. 관련 버그를 잡음
        GameObject UICameraGObj = GameObject.Find("/UI Root/UICamera");
        UICameraGObj.SetActive(false);
        //습합/진화 되는 UI
        GameObject ItemUpgradeEffectGObj = transform.FindChild("ItemUpgradeEffect").gameObject;
        Camera EffectCamera = ItemUpgradeEffectGObj.transform.FindChild("3DCamera").GetComponent<Camera>();
        //이펙트 카메라 카메라에 NGUI 레이어를 보이게함
        EffectCamera.cullingMask |= (1 << (LayerMask.NameToLayer("NGUI")));
        
        //2초동안 원은 OFF
        float fEvolveTime = 2.0f;
        //사운드 플레이
        SoundManager.Instance.PlayEffectWave(mEvolveAudioClip);
        bool bPlayEffectWave = false;
        while (fEvolveTime > 0.0f)
        {
            //각도 변환 {2초(원 한바퀴), 0~2초(원 한바퀴를 두번)}
            Quaternion DRot = Quaternion.Euler(0.0f, 0.0f, 360.0f * ((fEvolveTime % 1.0f)));
            Vector3 DPos = DRot * new Vector3(Mathf.Lerp(700.0f, 0.0f, ((2.0f - fEvolveTime) / 2.0f)), 0.0f, 0.0f);
            TargetItemGObj.transform.localPosition = DPos;
            MaterialItemGObj.transform.localPosition = -DPos;

            //강화 사운드가 먼저 나옴(원이 합쳐질 무렵에 강화 사운드)
            //한번만 Sound Play하도록 수정
            if ((fEvolveTime < 0.3f) && !bPlayEffectWave)
            {
                SoundManager.Instance.PlayEffectWave(mEnhanceAudioClip);
                bPlayEffectWave = true;
            }
            // The time step is taken before the yield, unlike the enhance loop.
            fEvolveTime -= Time.smoothDeltaTime;
            yield return null;
        }
        UICameraGObj.SetActive(true);
        //이펙트 카메라 카메라에 NGUI 레이어를 보이지 않게 꺼버림
        EffectCamera.cullingMask &= ~(1 << (LayerMask.NameToLayer("NGUI")));
        //습합/진화 UI 강화효과 삭제
        MaterialItemGObj.SetActive(false);

        //ItemGradeTable을 이용해서 습합 완성 아이템 갖고오기
        if (iCombineItemCode > 0)
        {
            mResultItem = new Item(iCombineItemCode);
        }
        //ItemGradeTable을 이용해서 진화 완성 아이템 갖고오기
        else
        {
            mResultItem = new Item(TargetItem.miCode);
            mResultItem.miGrade++;
            mResultItem.SetFullItemCode();
        }
        GameManager.Instance.SetItemIcon(TargetItemGObj, mResultItem, GameManager.SetItemIconEnableType.Keep);
        //결과 이름 텍스트 팝업
        UILabel oUILabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
        oUILabel.gameObject.SetActive(true);
        oUILabel.text = mResultItem.mItemData.mName;
        //등급
        UITexture oUITexture = transform.FindChild("GradeIcon").GetComponent<UITexture>();
        oUITexture.gameObject.SetActive(true);
        // The grade texture name is built from the grade number, for example Item_Grade3.
        oUITexture.mainTexture = Resources.Load<Texture>("UI/Static Sprite/Etc/Item_Grade" + mResultItem.miGrade);
        //결과
        oUILabel = transform.FindChild("ResultLabel").GetComponent<UILabel>();
        oUILabel.gameObject.SetActive(true);
        if (iCombineItemCode > 0)
        {
            oUILabel.text = LM.GetDic("합성 성공");
        }
        else
        {
            oUILabel.text = LM.GetDic("진화 성공");
        }
        //확인 버튼 활성화
        GameObject OKButtonGObj = transform.FindChild("OKButton").gameObject;
        OKButtonGObj.SetActive(true);
        // OK and View Details are placed side by side at x -100 and x 100.
        OKButtonGObj.transform.localPosition = new Vector3(-100, -280);
        //상세설명보기 버튼
        GameObject ViewDetailsButtonGObj = transform.FindChild("ViewDetailsButton").gameObject;
        ViewDetailsButtonGObj.SetActive(true);
        ViewDetailsButtonGObj.transform.localPosition = new Vector3(100, -280);
        //완료 사운드
        SoundManager.Instance.PlayEffectWave(mCompleteAudioClip);
        //이펙트 비활성화
        for (int i = 2; i < ItemUpgradeEffectGObj.transform.childCount; i++)
        {
            ItemUpgradeEffectGObj.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    //아이템 강화 팝업 등장(강화 재료, 습합 재료)
    public void Show(Item TargetItem, List<Item> EnhanceMaterialItemList, Item MaterialItem, uint iCombineItemCode, GameObject BackUIGObj, CompleteCallback CompleteCallback)
    {
        //부모 자식 관계 설정
        transform.parent = GameObject.Find("/UI Root").transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        mBackUIGObj = BackUIGObj;
        mCompleteCallback = CompleteCallback;

        //히어로 Hide
        GameManager.Instance.mUIHero.gameObject.SetActive(false);
        //재화 Hide
        MainRootUI.mResourceUI.SetActive(false);
        // BackUIGObj must not be null here, even though OKButton checks it later.
        mBackUIGObj.SetActive(false);

        //공용 버그로 수정
        UILabel oLabel = transform.FindChild("OKButton/NameLabel").GetComponent<UILabel>();
        oLabel.text = LM.GetDic("확인");

        //강화 완료 사운드 로드
        mCompleteAudioClip = Resources.Load<AudioClip>("Sound/Wave/Complete");

        //강화 재료가 있는 경우
        if (EnhanceMaterialItemList != null)
        {
            StartCoroutine(EnhanceCoroutine(TargetItem, EnhanceMaterialItemList));

        }
        //습합/진화 재료가 있는 경우
        else if (MaterialItem != null)
        {
            StartCoroutine(CombineEvolveCoroutine(TargetItem, MaterialItem, iCombineItemCode));
        }
    }

    // Use this for initialization
    void Start ()
    {
	
	}

    // Update is called once per frame
    void Update ()
    {
	
	}
}
