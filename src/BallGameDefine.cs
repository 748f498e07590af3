/*
 * Holds the game's global settings as static fields of one class, all assigned in a static
 * constructor that the runtime runs once, before any static member is first used. Some values are
 * derived from fields set earlier or from the screen size at that moment, so the order of
 * assignments matters, and the screen-based values do not follow later resolution changes. Most
 * fields are readonly. GuideGame, GuideShowTime, the version key strings and the two channel
 * arrays stay writable and act as process-wide shared state. Nested enums name layers, sounds,
 * channels, rewards and shop items by number.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallGameDefine
{
	/// <summary>
	/// This flag lives on the type, not on an instance, so a change made by any code is seen
	/// everywhere for the rest of the process.
	/// </summary>
	public static bool GuideGame;
	public static int GuideShowTime;
	public static readonly string UnionDataPath;
	public static readonly string UnionPackageName;
	public static readonly string Transporter;
	public static readonly string XTHSID;
	public static readonly string AppID;
	public static readonly string WeChatAppID;
	public static readonly string AppSign;
	public static readonly string ShareHost;
	public static readonly BallGameDefine.ChannelEnum CurrentChannel;
	public static string SCVersion;
	public static string SUVersion;
	public static string SUVersionURL;
	public static string SUVersionCheck;
	public static string SCVersionSetLocal;
	public static readonly float StandardScreenHeight;
	public static readonly float InitingWWWLoadWindowHeight;
	public static readonly float DefaultLeaveWindowWidth;
	public static readonly float DefaultLeaveWindowHeight;
	public static readonly int ShortGainStarsThreshold;
	public static readonly int LongGainStarsThreshold;
	public static readonly int GainOneStarBounsScore;
	public static readonly int GainTwoStarBounsScore;
	public static readonly int GainThreeStarBounsScore;
	public static readonly float FestivalGiftBoxChangeInterval;
	public static readonly float FestivalGiftSelectedBoxHeight;
	public static readonly float FestivalGiftUnselectedBoxHeight;
	public static readonly float FestivalGiftBoxDropLowestLine;
	public static readonly int UpgradeAccumulateMax;
	public static readonly int GuideBallCount;
	public static readonly int GuideTouchHandCountPerSpawn;
	public static readonly float GuideHandDestroyTime;
	public static readonly float BallLayerDistance;
	public static readonly float BallGravity;
	public static readonly float BallDestroyHeight;
	public static readonly float LockMinDistance;
	public static readonly float BallDestroyDelay;
	public static readonly int ItemPerRow;
	public static readonly int BoxRowCount;
	public static readonly float BoxInitlalizeHeight;
	public static readonly float BallBasicCreateHeight;
	public static readonly float BallPositionXOffsetValue;
	public static readonly float BallXRange;
	public static readonly float BarrierFrozenAheadTime;
	public static readonly float BarrierLifeCycle;
	public static readonly float BarrierAlphaTime;
	public static readonly float GuideHandAnimDuringStart;
	public static readonly float GuideHandAnimDuringEnd;
	public static readonly float ScreenHeightOffset;
	public static readonly float BoxBottomOffsetValue;
	public static readonly float BoxSideOffsetValue;
	public static readonly float GuideHandAlphaAnimTime;
	public static readonly float GuideHandMoveAnimDuration;
	public static readonly float DefaultGravityDuration;
	public static readonly float DefaultGravityPower;
	public static readonly float DefaultGravityRadius;
	public static readonly float SoundEffectTipDuration;
	public static readonly float SoundEffectTipTarget;
	public static readonly float SoundEffectTipHight;
	public static readonly int TipMaxCount;
	public static readonly float BubbleAlphaWaitTime;
	public static readonly float BubblePromptAlphaDuration;
	public static readonly float RewardPromptAnimDuring;
	public static readonly float RewardPromptFlyOffset;
	public static readonly float RewardPromptFlyDuring;
	public static readonly int LifeTime;
	public static readonly float RewardGemDistanceOffset;
	public static readonly float RewardGemFlyTime;
	public static readonly float BoxSideAnimTime;
	public static readonly float BoxBottomAnimTime;
	public static readonly List<string> BarrierGroupOne;
	public static readonly List<string> BarrierGroupTwo;
	public static readonly List<string> BarrierGroupThree;
	/// <summary>
	/// This array and ChannelPackageNames are public and not readonly, so any code may replace an
	/// array or overwrite its entries.
	/// </summary>
	public static int[] ChannelRewardValues;
	public static string[] ChannelPackageNames;
	public static readonly float Music_BackGroundScale;
	public static readonly float Music_SoundScale;
	public static readonly float MapSpace;
	public static readonly int ExtraTimes;
	public static readonly int InitBallCount;
	public static readonly int StandarWidth;
	public static readonly int StandarHeight;
	public static readonly float MapFixWidth;
	public static readonly float MapFixHeight;
	public static readonly float GravityWallHeight;
	public static readonly float RowHeight;
	public static readonly float ColumnWidth;
	public static readonly string configVersionKey;
	public static readonly string APKPackageUrl;
	public static readonly string AboutInfo;
	public static readonly int BallGameVersionMajor;
	public static readonly float BallGameVersionMinor;
	public static readonly int oneLifeWasteDiamond;
	public static readonly int Barrier_BrokenTimes;
	public static readonly bool LOCK_LEVEL_CLEARLY;
	public static readonly int MAX_LEVEL_NUM;
	public static readonly float BallGeneralSize;
	public static readonly float BallBlockSize;
	public static readonly float BallTouchSize;
	public static readonly float BallIceCheckSize;
	public static readonly float BallBottomLine;
	public static readonly float BOMB_BOX_RADIUS;
	public static readonly float FIRE_BALL_RANGE;
	public static readonly float BALL_BROKEN_TIME_GAP;
	public static readonly float fSelectedSaveInterval;
	public static readonly float specialBallCheckDelay;
	public static readonly float glassSpecialBallCheckDelay;
	public static readonly float menuTouchRadius;
	public static readonly float topBarTouchOffset;
	public static readonly float SpawnInterval;
	public static readonly float SpawnPointInterval;
	public static readonly int SpawnDownSpeed;
	public static readonly int EndingSpawnDownSpeed;
	public static readonly float GuideBallMaxGap;
	public static readonly float TipsDelay;
	public static readonly float MultiSpawnTipsDelay;
	public static readonly float LandedBallMaxY;
	public static readonly float TipsRightLimit;
	public static readonly float TipsLeftLimit;
	public static readonly float TipsRadius;
	public static readonly float JellyTipsRadius;
	public static readonly float GuideMaskDelay;
	public static readonly float GuideMaskNextDelay;
	public static readonly float DropOtherBallsDelay;

	/// <summary>
	/// The identifier is read from Unity on every access rather than cached. PlayerPrefsKeys builds
	/// most of its save keys from it, so this value decides which saved entries the game finds.
	/// </summary>
	public static string UUID {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	/// <summary>
	/// These two read Screen on each call, unlike DefaultLeaveWindowHeight, which keeps the size
	/// seen when the static constructor ran.
	/// </summary>
	public static int screenWidth {
		get { return Screen.width; }
	}

	public static int screenHeight {
		get { return Screen.height; }
	}

	/// <summary>
	/// The enum is boxed and converted through its IConvertible implementation; for example,
	/// GameObjectLayer.BallGameBox gives 12. An enum value outside the range of int makes
	/// Convert.ToInt32 throw OverflowException.
	/// </summary>
	public static int GetEnumValue (System.Enum e)
	{
		return System.Convert.ToInt32 (e);
	}

	/// <summary>
	/// Statements run top to bottom. A field that reads another one, such as the four version keys
	/// or ScreenHeightOffset, must stay below the assignment it reads, or it sees that field's
	/// default value.
	/// </summary>
	static BallGameDefine ()
	{
		BallGameDefine.GuideGame = false;
		BallGameDefine.GuideShowTime = 100;
		BallGameDefine.UnionDataPath = string.Empty;
		BallGameDefine.UnionPackageName = string.Empty;
		BallGameDefine.Transporter = string.Empty;
		// This one is null where its neighbours get string.Empty, so calling a string method on it
		// throws NullReferenceException where the empty ones would not.
		BallGameDefine.XTHSID = null;
		BallGameDefine.AppID = "YOUR_APP_KEY";
		BallGameDefine.WeChatAppID = "YOUR_WECHAT_APP_ID";
		BallGameDefine.AppSign = "YOUR_APP_SECRET";
		BallGameDefine.ShareHost = "game-host.example";
		// Changing this also changes the four version key strings built just below from its enum
		// member name.
		BallGameDefine.CurrentChannel = BallGameDefine.ChannelEnum.ChinaMobile_He;
		BallGameDefine.SCVersion = "1.7";
		// The key is built from the member's name text, so a member named SomeChannel gives
		// "SomeChannel_Version". Renaming an enum member therefore changes every key built from
		// it.
		BallGameDefine.SUVersion = BallGameDefine.CurrentChannel.ToString () + "_Version";
		BallGameDefine.SUVersionURL = BallGameDefine.CurrentChannel.ToString () + "_VersionURL";
		BallGameDefine.SUVersionCheck = BallGameDefine.CurrentChannel.ToString () + "_VersionCheck";
		BallGameDefine.SCVersionSetLocal = BallGameDefine.CurrentChannel.ToString () + "_VersionSetLocal";
		BallGameDefine.StandardScreenHeight = 960f;
		BallGameDefine.InitingWWWLoadWindowHeight = 1152f;
		BallGameDefine.DefaultLeaveWindowWidth = 640f;
		// Float division keeps the screen's aspect ratio: a 1080 x 1920 screen gives 1920 / 1080 x
		// 640 = 1137.78, and a 640 x 960 screen gives exactly 960. Screen is read only once, here.
		// A width of zero yields infinity or NaN instead of throwing.
		BallGameDefine.DefaultLeaveWindowHeight = (float)Screen.height / (float)Screen.width * BallGameDefine.DefaultLeaveWindowWidth;
		BallGameDefine.ShortGainStarsThreshold = 50;
		BallGameDefine.LongGainStarsThreshold = 10;
		BallGameDefine.GainOneStarBounsScore = 5;
		BallGameDefine.GainTwoStarBounsScore = 50;
		BallGameDefine.GainThreeStarBounsScore = 1;
		BallGameDefine.FestivalGiftBoxChangeInterval = 1.6f;
		BallGameDefine.FestivalGiftSelectedBoxHeight = 1.5f;
		BallGameDefine.FestivalGiftUnselectedBoxHeight = 1.5f;
		BallGameDefine.FestivalGiftBoxDropLowestLine = -19.62f;
		BallGameDefine.UpgradeAccumulateMax = 8;
		BallGameDefine.GuideBallCount = 15;
		BallGameDefine.GuideTouchHandCountPerSpawn = 18;
		BallGameDefine.GuideHandDestroyTime = 1f;
		BallGameDefine.BallLayerDistance = 0.04f;
		BallGameDefine.BallGravity = -50f;
		BallGameDefine.BallDestroyHeight = -10f;
		BallGameDefine.LockMinDistance = 4f;
		BallGameDefine.BallDestroyDelay = 5.7f;
		// Seven columns of ColumnWidth 0.9 span 6.3 units. Half of that, 3.15, matches
		// TipsRightLimit and TipsLeftLimit.
		BallGameDefine.ItemPerRow = 7;
		// Eleven rows of RowHeight 0.9 make 9.9 units, exactly the span from the floor top at -4.5
		// to the wall height of 5.4 given in the notes further down.
		BallGameDefine.BoxRowCount = 11;
		BallGameDefine.BoxInitlalizeHeight = 0.5f;
		BallGameDefine.BallBasicCreateHeight = 1f;
		BallGameDefine.BallPositionXOffsetValue = -19f;
		BallGameDefine.BallXRange = 1.33f;
		BallGameDefine.BarrierFrozenAheadTime = 1.2f;
		BallGameDefine.BarrierLifeCycle = 1.3f;
		BallGameDefine.BarrierAlphaTime = 2f;
		BallGameDefine.GuideHandAnimDuringStart = 4f;
		BallGameDefine.GuideHandAnimDuringEnd = 7f;
		// This reads DefaultLeaveWindowHeight, so it must stay after that assignment. For example,
		// 1137.78 gives (1137.78 - 2400) / 96 = -13.15, and 960 gives -15.
		BallGameDefine.ScreenHeightOffset = (float)((BallGameDefine.DefaultLeaveWindowHeight - 2400f) / 96.0);
		BallGameDefine.BoxBottomOffsetValue = -3.2f;
		BallGameDefine.BoxSideOffsetValue = 3.2f;
		BallGameDefine.GuideHandAlphaAnimTime = 0.65f;
		BallGameDefine.GuideHandMoveAnimDuration = 0.71f;
		BallGameDefine.DefaultGravityDuration = 0.25f;
		BallGameDefine.DefaultGravityPower = 0.24f;
		BallGameDefine.DefaultGravityRadius = 1f;
		BallGameDefine.SoundEffectTipDuration = 0.8f;
		BallGameDefine.SoundEffectTipTarget = 0.5f;
		BallGameDefine.SoundEffectTipHight = 0.2f;
		BallGameDefine.TipMaxCount = 1;
		BallGameDefine.BubbleAlphaWaitTime = 1.0502f;
		BallGameDefine.BubblePromptAlphaDuration = 1.04f;
		BallGameDefine.RewardPromptAnimDuring = 0.3f;
		BallGameDefine.RewardPromptFlyOffset = 0f;
		BallGameDefine.RewardPromptFlyDuring = 3f;
		BallGameDefine.LifeTime = 1162;
		BallGameDefine.RewardGemDistanceOffset = 0.3f;
		BallGameDefine.RewardGemFlyTime = 0.3f;
		BallGameDefine.BoxSideAnimTime = 0.75f;
		BallGameDefine.BoxBottomAnimTime = 1.5f;
		// Only the list references are readonly; Add or Remove on a list changes that group for
		// every reader. The first two groups hold five names each and the third holds four.
		BallGameDefine.BarrierGroupOne = new List<string> {
			"Barrier_1",
			"Barrier_2",
			"Barrier_3",
			"Barrier_4",
			"Barrier_5"
		};
		BallGameDefine.BarrierGroupTwo = new List<string> {
			"Barrier_6",
			"Barrier_7",
			"Barrier_8",
			"Barrier_9",
			"Barrier_14"
		};
		BallGameDefine.BarrierGroupThree = new List<string> {
			"Barrier_10",
			"Barrier_11",
			"Barrier_12",
			"Barrier_13"
		};
		// Sixteen entries, the same count as ChannelEnum's members. Only positions 1 (100) and 9
		// to 11 (300, 400, 200) are nonzero.
		BallGameDefine.ChannelRewardValues = new int[] {
			0,
			100,
			0,
			0,
			0,
			0,
			0,
			0,
			0,
			300,
			400,
			200,
			0,
			0,
			0,
			0
		};
		// Also sixteen entries, one more place to extend when the channel count changes.
		BallGameDefine.ChannelPackageNames = new string[] {
			"com.bridarel.help",
			"com.ixreza.popo",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help",
			"com.bridarel.help.meitu",
			"com.bridarel.help.huawei",
			"com.bridarel.help"
		};
		BallGameDefine.Music_BackGroundScale = 0.6f;
		BallGameDefine.Music_SoundScale = 0.8f;
		// Height of one map region in map-panel units (the MapRegion view's height).
		BallGameDefine.MapSpace = 1280f;
		BallGameDefine.ExtraTimes = 5;
		BallGameDefine.InitBallCount = 40;
		// Integer division on purpose: 1280/720 gives the NGUI ortho size 1.
		BallGameDefine.StandarWidth = 1280;
		BallGameDefine.StandarHeight = 720;
		// Background size in pixels (100 px per unit: 7.2 x 12.8 world units).
		BallGameDefine.MapFixWidth = 720f;
		BallGameDefine.MapFixHeight = 1280f;
		// Gives the gravity top wall y = (1160-620)*0.01 = 5.4, the top of the 11-row box.
		BallGameDefine.GravityWallHeight = 1160f;
		// Adjacent centres are 0.9 apart, the same as the ball diameter noted below. Neighbouring
		// balls therefore touch, well inside the 1.1 link distance of BallGeneralSize.
		BallGameDefine.RowHeight = 0.9f;
		BallGameDefine.ColumnWidth = 0.9f;
		BallGameDefine.configVersionKey = "ConfigVersion";
		BallGameDefine.APKPackageUrl = "APKPackageUrl";
		BallGameDefine.AboutInfo = string.Empty;
		// Major 1 and Minor 7 repeat the "1.7" of SCVersion but are set separately, so a version
		// change has to touch all three fields.
		BallGameDefine.BallGameVersionMajor = 1;
		BallGameDefine.BallGameVersionMinor = 7f;
		BallGameDefine.oneLifeWasteDiamond = 10;
		BallGameDefine.Barrier_BrokenTimes = 2;
		BallGameDefine.LOCK_LEVEL_CLEARLY = false;
		BallGameDefine.MAX_LEVEL_NUM = 999;
		// Centre distances under which a ball links to a ball / to a block (ball diameter 0.9).
		BallGameDefine.BallGeneralSize = 1.1f;
		BallGameDefine.BallBlockSize = 1.2f;
		BallGameDefine.BallTouchSize = 1f;
		BallGameDefine.BallIceCheckSize = 1.2f;
		// AutoSave takes the balls of the two bottom rows (floor top at -4.5).
		BallGameDefine.BallBottomLine = -3.2f;
		// OverlapSphere radii (the sphere meets the ball's circle of radius 0.45).
		BallGameDefine.BOMB_BOX_RADIUS = 1.5f;
		BallGameDefine.FIRE_BALL_RANGE = 1f;
		BallGameDefine.BALL_BROKEN_TIME_GAP = 0.5f;
		BallGameDefine.fSelectedSaveInterval = 0.05f;
		BallGameDefine.specialBallCheckDelay = 1f;
		BallGameDefine.glassSpecialBallCheckDelay = 2f;
		// UI-camera world units.
		BallGameDefine.menuTouchRadius = 0.3f;
		BallGameDefine.topBarTouchOffset = 0.1f;
		BallGameDefine.SpawnInterval = 0.05f;
		BallGameDefine.SpawnPointInterval = 0.15f;
		BallGameDefine.SpawnDownSpeed = 5;
		BallGameDefine.EndingSpawnDownSpeed = 10;
		BallGameDefine.GuideBallMaxGap = 1.1f;
		BallGameDefine.TipsDelay = 5f;
		BallGameDefine.MultiSpawnTipsDelay = 8f;
		// Balls above this local y have not landed yet (top row centre is 4.95).
		BallGameDefine.LandedBallMaxY = 5f;
		BallGameDefine.TipsRightLimit = 3.15f;
		BallGameDefine.TipsLeftLimit = -3.15f;
		// Reaches only the touching balls (centre distance up to 1.05 / 1.15).
		BallGameDefine.TipsRadius = 0.6f;
		BallGameDefine.JellyTipsRadius = 0.7f;
		BallGameDefine.GuideMaskDelay = 0.5f;
		BallGameDefine.GuideMaskNextDelay = 1f;
		BallGameDefine.DropOtherBallsDelay = 1f;
	}

	/// <summary>
	/// Members have no explicit numbers, so they run 0 to 15 in declaration order and the current
	/// channel is 8. Inserting a member shifts every later value.
	/// </summary>
	public enum ChannelEnum
	{
		UnKnown,
		App_Store,
		Google_Play,
		Baidu_91,
		TongBuTui,
		Tencent,
		Mobogenie,
		ChinaMobile,
		ChinaMobile_He,
		ChinaMobile_MM,
		ChinaUnicom_Wo,
		ChinaTelecom_Pl,
		MultiPayCommon,
		MeiTu,
		HuaWei,
		ZenbeVo,
	}
	/// <summary>
	/// As layer numbers, the first five follow Unity's built-in layer slots, with 3 skipped. NGUI
	/// is 8 and the rest count on to 12, so these values only match real layers if the project's
	/// layer settings use the same slots.
	/// </summary>
	public enum GameObjectLayer
	{
		Default,
		TransparentFX,
		IgnoreRayCast,
		Water = 4,
		UI,
		NGUI = 8,
		Barrier,
		Effect,
		Scene,
		BallGameBox,
	}
	public enum BallSpawnFactor
	{
		UnKnown,
		Init,
		RemainCount,
		TipsNoCanSelected,
		GravityRemainCount,
	}
	/// <summary>
	/// Sound_Ball_Click_01 to Sound_Ball_Click_12 take consecutive values 10 to 21, so casting the
	/// int value of Sound_Ball_Click_01 plus (n - 1) gives the n-th click. Inserting a member
	/// before or among them breaks that run.
	/// </summary>
	public enum SoundName
	{
		Music_Background,
		Music_Game,
		Sound_Ball_Bomb,
		Sound_Ball_Broken,
		Sound_Ball_Ice_Broken,
		Sound_Ball_Jelly_Click,
		Sound_Ball_Jelly_Broken,
		Sound_Ball_Lose,
		Sound_Ball_Star,
		Sound_Ball_Win,
		Sound_Ball_Click_01,
		Sound_Ball_Click_02,
		Sound_Ball_Click_03,
		Sound_Ball_Click_04,
		Sound_Ball_Click_05,
		Sound_Ball_Click_06,
		Sound_Ball_Click_07,
		Sound_Ball_Click_08,
		Sound_Ball_Click_09,
		Sound_Ball_Click_10,
		Sound_Ball_Click_11,
		Sound_Ball_Click_12,
		Sound_Stone_Bomb,
		Sound_Ball_Break_Bottle,
		Sound_Props_Refresh,
		Sound_Props_AddTime,
		Sound_Props_NewHammer,
		Sound_Ball_AddScore,
		UI_Click,
		Sound_Get_Props,
	}
	/// <summary>
	/// Android_ShuangWan takes 10002 by counting on from the explicit 10001, while None stays 0.
	/// </summary>
	public enum TimerUnicode
	{
		None,
		Android_NewPlayer = 10001,
		Android_ShuangWan,
	}
	/// <summary>
	/// Cross_Props, Bomb_Props and Color_Props are 1 to 3, the same numbers as Prop_Cross,
	/// Prop_Bomb and Prop_Color in ShopTabItem. An int cast between the two enums lines up for
	/// these three only while both orders stay as they are.
	/// </summary>
	public enum RewardType
	{
		None,
		Cross_Props,
		Bomb_Props,
		Color_Props,
		Gems,
	}
	/// <summary>
	/// Values are implicit, 0 to 17 in declaration order, so inserting a member renumbers every one
	/// after it.
	/// </summary>
	public enum ShopTabItem
	{
		None,
		Prop_Cross,
		Prop_Bomb,
		Prop_Color,
		Prop_Refresh,
		Prop_NewHammer,
		Prop_AddTime,
		Prop_AddLife,
		GiftBag_NewPlayer_ChangWan,
		GiftBag_ShuangWan_ChuangGuan,
		GiftBag_Surprise_JingXi,
		Gem_20,
		Gem_50,
		Gem_100,
		Gem_200,
		GiftBag_ChaoZhi,
		GiftBag_DaoJu,
		GiftBag_Festival,
	}
	/// <summary>
	/// Numbering starts at 1, so default(HumanAnimType), which is 0, matches no named member.
	/// </summary>
	public enum HumanAnimType
	{
		lv = 1,
		tao,
		lan,
		huang,
		zi,
	}
	public enum CarrierType
	{
		None,
		Unknown,
		ChinaMobile,
		ChinaTelecom_Pl,
		ChinaUnicom_Wo,
	}
	public enum CarrierPayRetCode
	{
		None,
		Success,
		Cancel,
		Error,
	}
}
