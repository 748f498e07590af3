namespace BallGame
{
	/// <summary>
	/// Enums of the ball game. Names that are cast or printed (icons, effects, props anims,
	/// barriers) are sprite, prefab or pool names, so their names and values must stay as they are.
	/// </summary>
	public enum ObjectColor
	{
		None = 0,
		Green = 1,
		Red = 2,
		Blue = 3,
		Yellow = 4,
		Purple = 5,
		White = 6,
	}

	public enum BallType
	{
		General,
		FireBall,
		Bomb,
		IceBall,
		ColorBall,
		Glass,
		Cross,
		TimeBall,
	}

	public enum ObjectType
	{
		Ball,
		Block,
	}

	public enum BlockType
	{
		Ice,
		Jelly,
		FireBlock,
	}

	public enum BarrierType
	{
		CrossBarrier,
		StoneBarrier,
		IronBarrier,
	}

	public enum BallObjectStatus
	{
		None = 0,
		Saving,
		TwinkleAndSave,
	}

	public enum SaveCauseFactor
	{
		None = 0,
		Selected,
		AutoSave,
		NoTime,
		GeneralBall,
		ColorBall,
		BombBall,
		LittleCrossBall,
		BigCrossBall,
		JellyCube,
		GlassDropDown,
		PropsPin,
		PropsHammer,
		PropsNewHammer,
	}

	public enum CrossBallType
	{
		LittleCross = 0,
		BigCross = 1,
	}

	public enum IceType
	{
		OneTimeBroke = 1,
		TwoTimeBroke = 2,
		ThreeTimeBroke = 3,
	}

	public enum IceBallType
	{
		OneTime = 1,
		TwoTime = 2,
		ThreeTime = 3,
	}

	public enum BallGameStatus
	{
		UnKnown = 0,
		NoTimes,
		GiveUp,
		TimeBallFailure,
		GameWin,
	}

	public enum BallGameWallType
	{
		NormalWalls = 1,
		MultiSpawnWalls = 2,
		GravityWalls = 3,
	}

	// The level table's slot index is cast to this, in this order.
	public enum BallMapObjType
	{
		Ice = 0,
		Jelly = 1,
		IceBall = 2,
		FireBlock = 3,
		FireBall = 4,
		GlassBall = 5,
		TimeBall = 6,
		GeneralBall = 7,
	}

	public enum BarrierIcon
	{
		None = 0,
		Barrier_1 = 1,
		Barrier_2 = 2,
		Barrier_3 = 3,
		Barrier_4 = 4,
		Barrier_5 = 5,
		Barrier_6 = 6,
		Barrier_7 = 7,
		Barrier_8 = 8,
		Barrier_9 = 9,
		Barrier_10 = 10,
		Barrier_11 = 11,
		Barrier_12 = 12,
		Barrier_13 = 13,
		Barrier_14 = 14,
	}

	// Value 0 is the default effect of a saved ball; EffectRecycle searches values 0..25 by name.
	public enum EffectType
	{
		ThreeSaveEffect = 0,
		FourSaveEffect,
		FiveSaveEffect,
		FireBallEffect,
		BlastEffect,
		StarEffect,
		ColorBallSaveEffect,
		FireBallSavedEffect,
		IceBallSavedEffect,
		IceSavedEffect,
		IceBrokenEffect,
		StoneBrokeEffect,
		LittleCrossEffect,
		BigCrossEffect,
		ShiZhiEffect,
		TipsEffect,
		BombEffect,
		TwinkleEffect,
		AddTimePropEffect,
		AddFiveEffect,
		UsePropEffect,
		RefreshPropEffect,
		BallSuccessBoxBGEffect,
		SpecialBallTipEffect,
		SpriteFlyEndEffect,
	}

	public enum BallGameBoxType
	{
		Success,
		Fail,
	}

	// Values are the level table's pass-type codes.
	public enum BallGameType
	{
		KillNBalls = 1,
		KillNIceBall = 2,
		KillAllJelly = 3,
		KillAllIceCube = 4,
		KillAllGlassBall = 5,
		KillAllTimeBall = 6,
	}

	// Cast from BallGameType: same values, names are sprite names.
	public enum BallGameTypeIcon
	{
		icon_qiu = 1,
		icon_wu = 2,
		icon_ren = 3,
		icon_xue = 4,
		icon_ping = 5,
		icon_shi = 6,
	}

	public enum AimSpriteName
	{
		icon_qiu,
		icon_wu,
		icon_ren,
		icon_xue,
	}

	public enum SpecialBallTips
	{
		None,
		LittleCross,
		BigCross,
		BombBall,
		ColorBall,
	}

	// Values 1..7 equal ShopTabItem and the item table ids.
	public enum BallGamePropsType
	{
		None = 0,
		Props_Cross = 1,
		Props_Bomb = 2,
		Props_Color = 3,
		Props_Refresh = 4,
		Props_NewHammer = 5,
		Props_AddTimes = 6,
		Props_AddLife = 7,
		Props_Pin = 8,
		Props_Brush = 9,
		Props_Hammer = 10,
	}

	// Prefab names under BallGame/GameProps.
	public enum BallGamePropsAnims
	{
		Game_zhen,
		Game_shuazi,
		Game_chuizi,
	}

	public enum BallGameGuideStep
	{
		BeingInit = 0,
		ShowBallMask = 1,
		OnShowGuideHand = 2,
		OnGuideBallSaved = 3,
		OnGuideCreateSpecialBall = 4,
		OnGuideFinished = 5,
	}

	// Sprite names; values parallel ObjectColor.
	public enum BallIcon
	{
		None = 0,
		ball_green = 1,
		ball_red = 2,
		ball_blue = 3,
		ball_yellow = 4,
		ball_purple = 5,
	}

	// Sprite names; values parallel ObjectColor.
	public enum JellyIcon
	{
		jelly_green = 1,
		jelly_red = 2,
		jelly_blue = 3,
		jelly_yellow = 4,
		jelly_purple = 5,
	}

	// Sprite names; values parallel IceBallType.
	public enum IceBallIcon
	{
		iceball_1 = 1,
		iceball_2 = 2,
		iceball_3 = 3,
	}

	// Sprite names; values parallel IceType.
	public enum IceIcon
	{
		ice_1 = 1,
		ice_2 = 2,
		ice_3 = 3,
	}

	public enum GlassBallIcon
	{
		bottle,
	}
}
