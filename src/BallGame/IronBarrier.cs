/*
 * Solid barrier that blocks crossing and reports itself unbreakable; its int.MaxValue threshold
 * keeps Break from destroying it in practice.
 */
namespace BallGame
{
	public class IronBarrier : BarrierBase
	{
		public override int BrokenTimes()
		{
			return int.MaxValue;
		}
		public override bool CanCross()
		{
			return false;
		}
		public override BarrierType GetBarrierType()
		{
			return BarrierType.IronBarrier;
		}
		public override bool CanBreak()
		{
			return false;
		}
	}
}
