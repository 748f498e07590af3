/*
 * Base for blocks: subclasses report their BlockType, and the object type is Block unless
 * overridden.
 */
using UnityEngine;

namespace BallGame
{
    public abstract class BlockBase : BallObjectBase
    {
        public abstract BlockType GetBlockType();

        public override ObjectType GetObjectType()
        {
            return ObjectType.Block;
        }
    }
}
