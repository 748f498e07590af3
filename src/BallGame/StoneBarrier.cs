/*
 * Breakable barrier that blocks crossing and is destroyed after Break has been called
 * BallGameDefine.Barrier_BrokenTimes times.
 */
namespace BallGame
{
	public class StoneBarrier : BarrierBase
	{
		public override int BrokenTimes()
		{
			return BallGameDefine.Barrier_BrokenTimes;
		}
		public override bool CanCross()
		{
			return false;
		}
		public override BarrierType GetBarrierType()
		{
			return BarrierType.StoneBarrier;
		}
		public override bool CanBreak()
		{
			return true;
		}
	}
}
