/*
 * Event ids sent through ModEvent. None is never sent; AllEvent listeners hear every event.
 */
namespace GameClient
{
	public enum EventEnum
	{
		None = 0,
		AllEvent,
		GameStart,
		GamePause,
		GameResume,
		GameComplete,
		GameExtra,
		GameWin,
		GameFail,
		GameStausChange,
		MatchAction,
		MatchOperate,
		CollectMatch,
		CollectSpecialPair,
		CollectCandyItem,
		CollectBlockItem,
		EliminateCandy,
		EliminateBlock,
		ScoreChange,
		LevelComplete,
		LevelUnPass,
		LevelUnlock,
		LevelGetStar,
		ContactUs,
		CheckRateShow,
		RateUs,
		RewardVedioReady,
	}
}
