using UnityEngine;

/// <summary>
/// Scene references for the game; Game.Config finds this via the GameConfig tag when Game is first
/// used, so one tagged object must exist by then.
/// </summary>
public class GameConfig : MonoBehaviour
{
    public Transform gameMainTransform;

    public Camera gameBallCamera;
    public Camera uiBallCamera;

    public GameObject gameEnableGameObject;

    public Transform setupPartTransform;
    public Transform mergingPartTransform;
    public BallGame.BallGameWallManager ballGameWallManager;

    public Transform ballGroupTransform;
    public GameObject ballPrefab;

    public Transform fingerTransform;

    public GameObject playerPrefab;
    public Transform playerPlaceTransform;
    public Transform extraTransform;
}
