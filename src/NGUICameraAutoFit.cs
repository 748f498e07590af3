/*
 * Sets the attached camera's orthographic size and vertical position once at Start, from
 * BallGameDefine's standard width and height.
 */
using UnityEngine;

/* NGUI摄像机自动适配 ( 如果没有挂在摄像机上 挂在其他摄像机下有拉伸效果 ) */
public class NGUICameraAutoFit : MonoBehaviour
{
    void Start()
    {
        Camera cam = GetComponent<Camera>();
        cam.orthographicSize = BallGameDefine.StandarWidth / BallGameDefine.StandarHeight;
        float devideHeight = (BallGameDefine.StandarWidth - BallGameDefine.StandarHeight) / 2f;//<图片宽-图片高>的一半
        // The camera's local z is reset to 0, and x is kept.
        cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, cam.transform.localPosition.y + devideHeight, 0);

    }
}
