using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Resource;
using Framework.Event;
using Framework.Data;
using Framework.Globalization;
using Framework.UI;
using Framework.Audio;


/// <summary>
/// 游戏管理器: 负责框架初始化,资源管理等.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// 游戏实例
    /// </summary>
    internal static Game instance = null;

    /// <summary>
    /// 游戏设置 唯一实例
    /// </summary>
    private static GameConfig config = null;
    public static GameConfig Config
    {
        get
        {
            // Found on first use, so Game can be touched before the tagged object exists.
            if (config == null)
            {
                config = GameObject.FindWithTag("GameConfig").GetComponent<GameConfig>();
            }
            return config;
        }
    }
    
    /// <summary>
    /// 资源加载管理
    /// </summary>
    private ResourceManager resourceManager = new ResourceManager();
    public static ResourceManager ResourceMgr
    {
        get
        {
            return Instance.resourceManager;
        }
    }

    /// <summary>
    /// 消息通知管理
    /// </summary>
    private EventManager eventManager = new EventManager();
    public static EventManager EventMgr
    {
        get
        {
            return Instance.eventManager;
        }
    }

    /// <summary>
    /// 表格管理
    /// </summary>
    private DataTable datatable = new DataTable();
    public static DataTable Datatable
    {
        get
        {
            return Instance.datatable;
        }
    }

    /// <summary>
    /// 多语言管理
    /// </summary>
    private GlobalizationManager globalizationManager = new GlobalizationManager();
    public static GlobalizationManager Globalization
    {
        get
        {
            return Instance.globalizationManager;
        }
    }

    /// <summary>
    /// 界面管理
    /// </summary>
    private UIManager uiManager = new UIManager();
    public static UIManager UI
    {
        get
        {
            return Instance.uiManager;
        }
    }

    /// <summary>
    /// 小窗管理
    /// </summary>
    private BoxManager boxManager = new BoxManager();
    public static BoxManager Box
    {
        get
        {
            return Instance.boxManager;
        }
    }

    /// <summary>
    /// 数据池管理
    /// </summary>
    private DataPool datapool = new DataPool();
    public static DataPool DataPool
    {
        get
        {
            return Instance.datapool;
        }
    }

    /// <summary>
    /// 音频管理
    /// </summary>
    private AudioManager audioManager = new AudioManager();
    public static AudioManager Audio
    {
        get
        {
            return Instance.audioManager;
        }
    }

    /// <summary>
    /// 计时管理
    /// </summary>
    public static TimerUpdator TimerUpdator;

    /// <summary>
    /// 是否正在退出
    /// </summary>
    private bool isQuitGame;

    /// <summary>
    /// 运营商类型
    /// </summary>
    private static BallGameDefine.CarrierType carrierType = BallGameDefine.CarrierType.None;

    /// <summary>
    /// 游戏实例
    /// </summary>
    public static Game Instance
    {
        get
        {
            // Looks up an existing Game first; only when none exists in the scene is a new
            // persistent object built with a disabled TimerUpdator.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(Game)) as Game;
                if (instance == null)
                {
                    GameObject obj = new GameObject("Game");
                    DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<Game>();
                    //AddComponent the component to GameObject
                    TimerUpdator = obj.AddComponent<TimerUpdator>();
                    TimerUpdator.enabled = false;
                    // Install and session analytics are recorded only on this creation path, not
                    // when Game is found in the scene.
                    InitDataRecord();
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Record Data
    /// </summary>
    private static void InitDataRecord()
    {
        AnalyticsManager.Instance.RecordEvent("2");
        AnalyticsManager.Instance.RecordUserData_ByString(BallGameDefine.UUID, string.Empty);
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        InitGame();
    }

    /// <summary>
    /// Init Game
    /// </summary>
    private void InitGame()
    {
        // Awake assigns the instance directly so a Game placed in the scene wins over lazy
        // creation through Instance.
        instance = this;
        DontDestroyOnLoad(gameObject);
        InitManager();
    }

    /// <summary>
    /// Init Manager
    /// </summary>
    private void InitManager()
    {
        datapool.Init();
        audioManager.Init();
        // Background music starts at startup, at Music_BackGroundScale.
        audioManager.PlayMusic(BallGameDefine.SoundName.Music_Background.ToString(), 1f, BallGameDefine.Music_BackGroundScale);
        OutLog.Init("ball game");
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Init
    /// </summary>
    private void Init()
    {
        ShowMainWindow();
    }

    /// <summary>
    /// Show Main Window
    /// </summary>
    private void ShowMainWindow()
    {
        // Runs in Start, after every Awake, so the UI manager is initialized before the first
        // window opens.
        UI.ShowWindow(UINames.StartWindow);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update()
    {
        // Managers are ticked from this one Update; null checks let frames run before they exist.
        if (eventManager != null)
        {
            eventManager.Update();
        }

        if (datapool != null && datapool.m_LifeMng != null)
        {
            datapool.m_LifeMng.Update();
        }

        // isQuitGame blocks repeat exit dialogs while the key is held; it clears one second later.
        if (isQuitGame == false && Input.GetKey(KeyCode.Escape))
        {
            isQuitGame = true;
            StartCoroutine(delayShowExit());
        }
    }

    /// <summary>
    /// Delay the show exit.
    /// </summary>
    /// <returns>The show exit.</returns>
    IEnumerator delayShowExit()
    {
        // Opens the billing SDK exit dialog, then waits a second before the back key can open it
        // again.
        CmBillingAndroid.Instance.ExitWithUI();
        yield return new WaitForSeconds(1f);
        isQuitGame = false;
    }

    /// <summary>
    /// Confirms the quit.
    /// </summary>
    public void ConfirmQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Pause and resume feed session timing; resume always reports the Mobogenie channel.
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(BallGameDefine.AppID, BallGameDefine.ChannelEnum.Mobogenie.ToString());
        }
    }

    /// <summary>
    /// Raises the application quit event.
    /// </summary>
    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }

    /// <summary>
    /// Raises the application focus event.
    /// </summary>
    /// <param name="focus">If set to <c>true</c> focus.</param>
    public void OnApplicationFocus(bool focus)
    {
    }

    /// <summary>
    /// Gets the carrier type.
    /// </summary>
    /// <returns>The carrier type.</returns>
    public static BallGameDefine.CarrierType GetCarrierType()
    {
        // None means the carrier was never set and is reported as Unknown, so callers never get
        // None.
        if (Game.carrierType == BallGameDefine.CarrierType.None)
        {
            return BallGameDefine.CarrierType.Unknown;
        }
        return Game.carrierType;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Only the current instance clears the static, so destroying a duplicate leaves it intact.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Log the specified info and category.
    /// </summary>
    /// <param name="info">Info.</param>
    public static void Log(string info)
    {
    }

    /// <summary>
    /// Log the specified info and category.
    /// </summary>
    /// <param name="info">Info.</param>
    public static void LogError(string info)
    {
        UnityEngine.Debug.LogError(info);
    }

    /// <summary>
    /// Log the specified info and category.
    /// </summary>
    /// <param name="info">Info.</param>
    public static void LogWarning(string info)
    {
        UnityEngine.Debug.LogWarning(info);
    }
}
