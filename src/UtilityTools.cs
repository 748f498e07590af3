/*
 * Static helpers for game objects: setting the layer over a whole hierarchy, loading a texture
 * into a SpriteRenderer, mapping a point between cameras, and estimating how long a particle
 * effect plays.
 */
using System.Runtime;
using UnityEngine;

public class UtilityTools {

    public UtilityTools()
    {

    }

    public static void ChangeGameObjectLayer(GameObject go, BallGameDefine.GameObjectLayer layer)
    {
        // Recurses depth-first, so every descendant gets the layer before the object itself.
        for (int i = 0; i < go.transform.childCount; i++)
        {
            ChangeGameObjectLayer(go.transform.GetChild(i).gameObject, layer);
        }

        go.layer = (int)layer;
    }

    public static void SetSpriteRender(GameObject go , string path)
    {


        SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            Game.LogError("Sprite Renderer is Null ~");
            return;
        }

        Texture2D tex2d = Resources.Load<Texture2D>(path);

        if (tex2d != null)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            Rect rect = new Rect(0, 0, tex2d.width, tex2d.height);
            spriteRenderer.sprite = Sprite.Create(tex2d, rect, new Vector2(0.5f, 0.5f));
        }
        else
        {
            Game.LogError("Why Sprite = null : " + path);
        }
    }

    public static void SetBallGameSpriteRender(GameObject go , string fileName)
    {
        SetSpriteRender(go, "Texture/" + fileName);
    }

    /// <summary>
    /// 別盤面 Camera 的世界座標軸
    /// 修改到當前 Camera 的一個世界座標軸
    /// </summary>
    public static Vector3 ConvertWorldPosByCamera(Camera srcCamera, Camera dstCamera, Vector3 srcWorldPos)
    {
        // The screen point keeps its depth from the source camera, so the result lies at that same
        // distance in front of the destination camera.
        Vector3 screenPos = srcCamera.WorldToScreenPoint(srcWorldPos);
        return dstCamera.ScreenToWorldPoint(screenPos);
    }

    public static float GetEffectDuaration(GameObject go)
    {
        ParticleSystem[] pss = go.transform.GetComponentsInChildren<ParticleSystem>();

        float maxduaration = 0;
        for (int i = 0; i < pss.Length; i++ )
        {
            ParticleSystem t = pss[i];
            if (!t.enableEmission)
            {
                continue;
            }

            // Any emitting looping system makes the whole effect endless, returned as -1, even if
            // a longer finite one was already found.
            if (t.loop) return -1;

            float dur = 0;
            // With emission, a system with delay 0.5, duration 2 and lifetime 3 lasts 0.5 + 3 =
            // 3.5; without emission only delay plus lifetime counts. If no system emits, the
            // result is 0.
            if (t.emissionRate > 0)
            {
                dur = t.startDelay + Mathf.Max(t.duration, t.startLifetime);
            }
            else
            {
                dur = t.startDelay + t.startLifetime;
            }

            if(dur <= maxduaration)
            {
                continue;
            }

            maxduaration = dur;
        }
        return maxduaration;
    }

}
