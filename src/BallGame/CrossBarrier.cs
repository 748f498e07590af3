/*
 * Passable, unbreakable barrier; its int.MaxValue hit threshold means Break would need about two
 * billion calls to destroy it.
 */
namespace BallGame
{
	public class CrossBarrier : BarrierBase
	{
		public override int BrokenTimes()
		{
			return int.MaxValue;
		}
		public override bool CanCross()
		{
			return true;
		}
		public override BarrierType GetBarrierType()
		{
			return BarrierType.CrossBarrier;
		}
		public override bool CanBreak()
		{
			return false;
		}
	}
}
