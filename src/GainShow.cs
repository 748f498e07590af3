/*
 * Shows a popup for an obtained item. Init mutes music, plays the props sound and fills in the
 * count and sprite. ShowEffect then reveals the effect, count and close tip, and makes any click
 * on the popup destroy it. OnDestroy turns the music back on, so the music stays muted for exactly
 * as long as the popup exists.
 */
using UnityEngine;
using Framework;

/// <summary>
/// 获得道具
/// </summary>
public class GainShow : BaseWidget
{
    public UISprite propSprite;
    public GameObject effectObject;
    public UILabel countLabel;
    public GameObject closeTip;

    void Start()
    {
        // The count and close tip stay hidden until ShowEffect turns them on.
        countLabel.gameObject.SetActive(false);
        closeTip.SetActive(false);
    }
    public void Init(string icon, int count)
    {
        Game.Audio.MusicMute(true);                                //音乐静音
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Get_Props);
        countLabel.text = count.ToString();

        if (propSprite != null)
        {
            propSprite.spriteName = icon;									// 精灵图名字

            // This runs after spriteName is set, so the size matches the new sprite and not the
            // old one.
            propSprite.MakePixelPerfect();                                  //设置图片尺寸为原始尺寸
        }
    }

    public void ShowEffect()
    {
        effectObject.SetActive(true);
        countLabel.gameObject.SetActive(true);
        closeTip.SetActive(true);

        UIEventListener.Get(gameObject).onClick = delegate (GameObject go)
        {
            if (this.gameObject != null)
            {
                Transform tRoot = Game.Config._Widgets;
                // The mask is hidden only when this popup is the sole child under the widget root;
                // if other widgets remain, they keep it.
                if (tRoot.childCount == 1)
                {
                    if (tRoot.GetChild(0).gameObject == gameObject)
                    {
                        Game.Config.PopupMask.SetActive(false);
                    }
                }

                // Destroying the popup runs OnDestroy, which undoes the mute set in Init.
                GameObject.DestroyImmediate(gameObject);
            }
        };
    }

    private void OnDestroy()
    {
        Game.Audio.MusicMute(false);                               //关闭音乐静音
    }

}
