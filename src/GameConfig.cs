/*
 * Holds scene references assigned in the Unity Inspector. Game.Config finds this component on the
 * object tagged GameConfig and caches it, so other code reaches these transforms, cameras and
 * prefabs through Game.Config.
 */
using UnityEngine;

public class GameConfig : MonoBehaviour
{
    /// <summary>
    /// Every field is public, so Unity serializes it and shows it in the Inspector; a field left
    /// unassigned stays null.
    /// </summary>
    public Transform gameMainTransform;

    public Camera gameBallCamera;
    public Camera uiBallCamera;

    public GameObject gameBackGround;

    public Transform setupPartTransform;
    public Transform mergingPartTransform;
    public BallGame.BallGameWallManager ballGameWallManager;

    public Transform ballGroupTransform;
    public GameObject ballPrefab;

    public Transform fingerTransform;

    public GameObject playerPrefab;
    public Transform playerPlaceTransform;
    public Transform extraTransform;

    public Transform _Windows;
    public Transform _Widgets;
    public Transform _Boxes;
    public GameObject PopupMask;
    public Transform _EffectSamples;
    public Transform propsAnimRoot;
    public Transform mMapRoot;
    public Transform mBarrier;
    public Transform animation_recycle;
}
