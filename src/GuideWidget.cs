/*
 * Shows one guide step looked up by id and reports the step done to the guide manager; a missing
 * entry reports it at once. Type 1 shows a text bubble on a configured sprite at a configured
 * position. Any other type shows a full image loaded from UITextures, centered in the camera, with
 * its button appearing after half a second. Both click handlers report the same completion.
 */
using UnityEngine;
using System.Collections;
using Framework.Data;
using BallGame;

public class GuideWidget : BaseWidget {
    public GameObject btn;
    public GameObject button;
    public UILabel text;
    public UILabel tip;
    public UISprite background;
    public UITexture photoBackground;

    void Start()
    {
        UIEventListener.Get(button).onClick = DisEnableGuide;
        UIEventListener.Get(btn).onClick = OnClickBtn;
    }

    public void Init(int id)
    {
        Tab_GuideInfo guideInfo = DataTable.GetGuideInfoByID(id);
        if (guideInfo == null)
        {
            BallGameManager.Instance.mGuideManager.OnGuideBallSaved();
            return;
        }

        // Both buttons start hidden; only the one matching the guide type is shown below.
        btn.SetActive(false);
        button.SetActive(false);

        bool enable = false;
        // Buttons are clickable and the tip shows only once the current step has no guide balls
        // left; until then taps are ignored.
        if (BallGameManager.Instance.mGuideManager.GetCurrentStepGuideBallCount() <= 0)
        {
            enable = true;
        }
        btn.collider.enabled = enable;
        button.collider.enabled = enable;
        tip.gameObject.SetActive(enable);

        if (guideInfo.nType == 1)
        {
            btn.SetActive(true);
            text.text = Game.Globalization.GetWord(guideInfo.nLanguage);
            background.spriteName = guideInfo.sResource;
            transform.localPosition = new Vector3(guideInfo.nPosX, guideInfo.nPosY, transform.localPosition.z);
        }
        else
        {
            Texture texture = Game.ResourceMgr.LoadTexture("UITextures/" + guideInfo.sResource);
            photoBackground.mainTexture = texture;
            photoBackground.MakePixelPerfect();
            gameObject.AddComponent<CenterInCamera>();
            StartCoroutine(DelayShowImg());
        }
	}

    IEnumerator DelayShowImg()
    {
        yield return new WaitForSeconds(0.5f);
        button.SetActive(true);
    }

    void DisEnableGuide(GameObject go) 
    {
        BallGameManager.Instance.mGuideManager.OnGuideBallSaved();
    }

    void OnClickBtn(GameObject go)
    {
        BallGameManager.Instance.mGuideManager.OnGuideBallSaved();
    }
}
