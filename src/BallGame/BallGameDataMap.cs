namespace BallGame
{
    public class BlockDataMap
    {
        /// <summary>
        /// Map position of the block; no depth is stored, unlike barriers.
        /// </summary>
        public float PosX;
        public float PosY;
        public BallGame.BallMapObjType ObjType;
        public int Direct;
        public int ExtraParam;
    }

    public class BarrierDataMap
    {
        public float PosX;
        /// <summary>
        /// Barriers also carry a depth value.
        /// </summary>
        public float PosY;
        public float PosZ;
        public BallGame.BarrierIcon BarrierIcon;
        public float FloatReserve;
    }
}
