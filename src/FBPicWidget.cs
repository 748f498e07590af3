/*
 * Holds one UITexture reference for a photo, with no behaviour.
 */
using UnityEngine;
using Framework;

public class FBPicWidget : MonoBehaviour
{
    public UITexture mPhotoTexture;
}
