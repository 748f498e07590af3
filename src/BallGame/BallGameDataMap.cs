/*
 * Plain data records for map placements: BlockDataMap holds a block's position, object type,
 * direction-or-color value and an extra parameter, and BarrierDataMap holds a barrier's 3D
 * position, icon and angle; constructors copy arguments into public fields without validation.
 */
namespace BallGame
{
    public class BlockDataMap
    {
        public float PosX;
        public float PosY;
        public BallGame.BallMapObjType ObjType;
        public int Direct;
        public int ExtraParam;

        /// <summary>
        /// Integer grid positions are widened into the float PosX/PosY fields, and the typeOrColor
        /// argument is stored in Direct.
        /// </summary>
        public BlockDataMap(int posX, int posY, BallGame.BallMapObjType type, int typeOrColor, int extraParam)
        {
            PosX = posX;
            PosY = posY;
            ObjType = type;
            Direct = typeOrColor;
            ExtraParam = extraParam;
        }
    }

    public class BarrierDataMap
    {
        public float PosX;
        public float PosY;
        public float PosZ;
        public BallGame.BarrierIcon BarrierIcon;
        public float FloatReserve;

        /// <summary>
        /// The angle argument is kept in FloatReserve, since the class has no separate angle field.
        /// </summary>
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
