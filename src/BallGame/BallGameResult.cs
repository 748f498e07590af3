/*
 * Plain data holder for score, star count, stage, reward count and a BallGameStatus.
 */
namespace BallGame
{
	public class BallGameResult
	{
		public int Score;
		public int StarCount;
		public int Stage;
		private int m_RewardCount;
		public BallGameStatus Status;

		public int RewardCount {
			get { return this.m_RewardCount; }
			set { this.m_RewardCount = value; }
		}
	}
}
