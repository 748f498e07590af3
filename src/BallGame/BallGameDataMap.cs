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

        public BlockDataMap(int row, int column, BallGame.BallMapObjType type, int typeOrColor, int x)
        {
            PosX = row;
            PosY = column;
            ObjType = type;
            Direct = typeOrColor;
            ExtraParam = x;
        }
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

        public BarrierDataMap(float x, float y, float z, float angle, BallGame.BarrierIcon icon)
        {
            PosX = x;
            PosY = y;
            PosZ = z;
            FloatReserve = angle;
            BarrierIcon = icon;
        }
    }
}
