/*
 * Holds one level's index and star count; after construction, UpdateStar only ever raises the
 * count.
 */
namespace Framework.Data
{
    public partial class LevelData
    {
        public int LevelIndex { get; private set; }

        public int StarCount { get; private set; }

        public LevelData(int levelIndex, int starCount)
        {
            LevelIndex = levelIndex;
            StarCount = starCount;
        }

        public void UpdateStar(int starCount)
        {
            // Only a strictly higher, non-negative count is taken: with 2 stored, passing 2 or 1
            // only logs an error.
            if (starCount > StarCount && starCount >= 0)
            {
                StarCount = starCount;
                return;
            }

            Game.LogError("StarCount Error : " + starCount);
        }
    }
}
