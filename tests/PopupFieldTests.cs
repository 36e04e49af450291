using UnityEngine;
using Xunit;

public class PopupFieldTests
{
    // GameManager's hit and spawn effects come from a ring of ten pooled objects: Get hands them
    // out in turn and starts over after the last, so the oldest effect is the one reused.
    [Fact]
    public void RingBufferHandsOutItsObjectsInTurnAndStartsOverAfterTheLast()
    {
        RingBuffer<string> oRing = new RingBuffer<string>();
        oRing.Add("a");
        oRing.Add("b");
        oRing.Add("c");

        Assert.Equal("a", oRing.Get());
        Assert.Equal("b", oRing.Get());
        Assert.Equal("c", oRing.Get());
        Assert.Equal("a", oRing.Get());
    }

    // ExploreDungeonUI's hero and ticket choice: the caller fills the popup's grid with rows, a
    // tap on a row closes the popup and hands the row's miValue to the result callback.
    [Fact]
    public void ChoosingARowClosesTheSelectPopupAndHandsItsValueToTheCallback()
    {
        Engine.Reset();
        Engine.AddSceneObject("UI Root");
        int iChosen = -1;

        GameManager.Instance.ShowSelectItemPopup(
            delegate(SelectItemPopupUI oPopup, GameObject GridGObj)
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject oRow = new GameObject("Row" + i);
                    oRow.transform.parent = GridGObj.transform;
                    SelectItemUI oRowUI = oRow.AddComponent<SelectItemUI>();
                    oRowUI.mSelectItemPopupUI = oPopup;
                    oRowUI.miIndex = i;
                    oRowUI.miValue = 10 + i;
                }
            },
            delegate(int iValue) { iChosen = iValue; },
            null);

        GameObject oPopupGObj = GameManager.Instance.mSelectItemPopup;
        Assert.Equal("UI Root", oPopupGObj.transform.parent.name);
        oPopupGObj.transform.Find("ScrollView/Grid/Row1").GetComponent<SelectItemUI>().ClickSelectItem();

        Assert.Equal(11, iChosen);
        Assert.Null(GameManager.Instance.mSelectItemPopup);
    }

    // A camera shake loses its decay every frame; once it is used up the camera is back on its
    // look point.
    [Fact]
    public void CameraShakeDiesOutAndTheCameraComesBackToItsLookPoint()
    {
        Engine.Reset();
        FollowTarget oCamera = Engine.AddSceneObject("MainCamera", typeof(FollowTarget)).GetComponent<FollowTarget>();
        Vector3 LookPos = new Vector3(5f, 1f, 0f);
        oCamera.SetLookPos(LookPos);

        oCamera.ShakeCamera(0.5f, 0.25f);
        for (int i = 0; i < 2; i++)
        {
            Engine.Step(0.02f);
            Assert.True((oCamera.transform.position - LookPos).magnitude <= 0.5f);
        }

        Engine.Step(0.02f);
        Assert.Equal(LookPos, oCamera.transform.position);
    }
}
