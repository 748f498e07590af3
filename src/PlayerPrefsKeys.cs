/*
 * Builds the PlayerPrefs key names the game saves under, once, in a static constructor. Each key
 * is KeyPrefix plus a short tag, and most also carry BallGameDefine.UUID and a suffix, which ties
 * saved data to the device identifier seen when the keys were built. The first read of any key
 * runs this constructor, and its first UUID access in turn runs BallGameDefine's static
 * constructor.
 */
using UnityEngine;

public class PlayerPrefsKeys
{
	public static readonly string KeyPrefix;
	public static readonly string GPT;
	public static readonly string LastEnterLevel;
	public static readonly string LevelLockList;
	public static readonly string LevelList;
	public static readonly string PropCount;
	public static readonly string NewLevel;
	public static readonly string LevelDetail;
	public static readonly string EnergyTime;
	public static readonly string DiamondCount;
	public static readonly string LevelNum;
	public static readonly string LastLevel;
	public static readonly string AdsNewPlayerGift;
	public static readonly string AdsShuangWanGift;
	public static readonly string AdsSurpriseGiftBag;
	public static readonly string IosSurpriseGiftBag;
	public static readonly string BuyTimeShuangWan;
	public static readonly string BuyTimeShuangWanTime;
	public static readonly string NewPlayerGiftShowDate;
	public static readonly string LevelMaxTipPrefix;
	public static readonly string LevelStars;
	public static readonly string ShowGiftBagDate;
	public static readonly string ShowAdsShuangWan;
	public static readonly string ORDER_KEY;
	public static readonly string CURRENT_DIAMOND_COUNT;
	public static readonly string LAST_DIAMOND_COUNT;
	public static readonly string ACTIVITY_RECORD;
	public static readonly string SHOW_SPECIAL_ITEM;
	public static readonly string life;
	public static readonly string EXIT_GUIDE_HAS_SHOW;
	public static readonly string SECOND_GUIDE;
	public static readonly string GAME_RESULT;
	public static readonly string FailureCount;

	static PlayerPrefsKeys ()
	{
		// This must be assigned first because the lines below concatenate it. C# string
		// concatenation treats null as empty, so moving this assignment down would silently drop
		// the prefix from those keys.
		PlayerPrefsKeys.KeyPrefix = "Com.MMBG";
		// This is the only key without the prefix. It, LastEnterLevel and ShowAdsShuangWan leave
		// out the identifier, so they stay the same whatever the device identifier is.
		PlayerPrefsKeys.GPT = "GPT";
		PlayerPrefsKeys.LastEnterLevel = PlayerPrefsKeys.KeyPrefix + "lel";
		// With an identifier X, this key is KeyPrefix + X + "lll" and DiamondCount is KeyPrefix +
		// "d" + X + "c". Each key gets its own tag and suffix so entries stay apart, and a new key
		// needs a combination not already used. Each UUID access calls into Unity again. If the
		// identifier differs between runs, earlier saves sit under keys this constructor no longer
		// builds.
		PlayerPrefsKeys.LevelLockList = PlayerPrefsKeys.KeyPrefix + BallGameDefine.UUID + "lll";
		PlayerPrefsKeys.LevelList = PlayerPrefsKeys.KeyPrefix + "l" + BallGameDefine.UUID + "l";
		PlayerPrefsKeys.PropCount = PlayerPrefsKeys.KeyPrefix + "p" + BallGameDefine.UUID + "c";
		PlayerPrefsKeys.NewLevel = PlayerPrefsKeys.KeyPrefix + "n" + BallGameDefine.UUID + "l";
		PlayerPrefsKeys.LevelDetail = PlayerPrefsKeys.KeyPrefix + "l" + BallGameDefine.UUID + "d";
		PlayerPrefsKeys.EnergyTime = PlayerPrefsKeys.KeyPrefix + "ep" + BallGameDefine.UUID + "t";
		PlayerPrefsKeys.DiamondCount = PlayerPrefsKeys.KeyPrefix + "d" + BallGameDefine.UUID + "c";
		PlayerPrefsKeys.LevelNum = PlayerPrefsKeys.KeyPrefix + "ln" + BallGameDefine.UUID;
		PlayerPrefsKeys.LastLevel = PlayerPrefsKeys.KeyPrefix + "ll" + BallGameDefine.UUID + "l";
		PlayerPrefsKeys.AdsNewPlayerGift = PlayerPrefsKeys.KeyPrefix + "adnp" + BallGameDefine.UUID + "g";
		PlayerPrefsKeys.AdsShuangWanGift = PlayerPrefsKeys.KeyPrefix + "adsw" + BallGameDefine.UUID + "g";
		PlayerPrefsKeys.AdsSurpriseGiftBag = PlayerPrefsKeys.KeyPrefix + "adsp" + BallGameDefine.UUID + "gb";
		PlayerPrefsKeys.IosSurpriseGiftBag = PlayerPrefsKeys.KeyPrefix + "iosp" + BallGameDefine.UUID + "gb";
		PlayerPrefsKeys.BuyTimeShuangWan = PlayerPrefsKeys.KeyPrefix + "bt" + BallGameDefine.UUID + "sw";
		PlayerPrefsKeys.BuyTimeShuangWanTime = PlayerPrefsKeys.KeyPrefix + "bt" + BallGameDefine.UUID + "swt";
		PlayerPrefsKeys.NewPlayerGiftShowDate = PlayerPrefsKeys.KeyPrefix + "np" + BallGameDefine.UUID + "gsd";
		PlayerPrefsKeys.LevelMaxTipPrefix = PlayerPrefsKeys.KeyPrefix + "lmtp" + BallGameDefine.UUID;
		PlayerPrefsKeys.LevelStars = PlayerPrefsKeys.KeyPrefix + "lvs" + BallGameDefine.UUID;
		PlayerPrefsKeys.ShowGiftBagDate = PlayerPrefsKeys.KeyPrefix + "sgbd" + BallGameDefine.UUID;
		PlayerPrefsKeys.ShowAdsShuangWan = PlayerPrefsKeys.KeyPrefix + "sasw";
		PlayerPrefsKeys.ORDER_KEY = PlayerPrefsKeys.KeyPrefix + "ok" + BallGameDefine.UUID;
		PlayerPrefsKeys.CURRENT_DIAMOND_COUNT = PlayerPrefsKeys.KeyPrefix + "cd" + BallGameDefine.UUID + "c";
		PlayerPrefsKeys.LAST_DIAMOND_COUNT = PlayerPrefsKeys.KeyPrefix + "ld" + BallGameDefine.UUID + "c";
		PlayerPrefsKeys.ACTIVITY_RECORD = PlayerPrefsKeys.KeyPrefix + "ar" + BallGameDefine.UUID;
		PlayerPrefsKeys.SHOW_SPECIAL_ITEM = PlayerPrefsKeys.KeyPrefix + "ssi" + BallGameDefine.UUID;
		PlayerPrefsKeys.life = PlayerPrefsKeys.KeyPrefix + "lf" + BallGameDefine.UUID;
		PlayerPrefsKeys.EXIT_GUIDE_HAS_SHOW = PlayerPrefsKeys.KeyPrefix + "egs" + BallGameDefine.UUID;
		PlayerPrefsKeys.SECOND_GUIDE = PlayerPrefsKeys.KeyPrefix + "sg" + BallGameDefine.UUID;
		PlayerPrefsKeys.GAME_RESULT = PlayerPrefsKeys.KeyPrefix + "gr" + BallGameDefine.UUID;
		PlayerPrefsKeys.FailureCount = PlayerPrefsKeys.KeyPrefix + "fc" + BallGameDefine.UUID;
	}
}
