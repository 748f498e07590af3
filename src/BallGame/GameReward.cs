/*
 * A plain data holder for one reward: its key, award value and count.
 */
namespace BallGame
{
	public class GameReward
	{
		public int key;

		public int AwardValue;

		public int AwardCount;
	}
}
