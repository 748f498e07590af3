/*
 * Builds one read-only level record per row of the table file fuben_city.txt and stores each in a
 * caller-supplied Hashtable under its integer key. LoadTable hands the file name, the caller's
 * Hashtable and a delegate bound to SerializableTable to DataTable.ReaderPList. Each
 * SerializableTable call checks the key and the cell count, fills a fresh instance by converting
 * numeric cells with Convert.ToInt32 and keeping the other cells as raw strings, then adds that
 * instance to the table. The object that LoadTable is called on only acts as the loader, and its
 * own fields stay at their defaults.
 */
using System;
using System.Collections;

namespace Framework.Data {
    [Serializable]
    public class Tab_FubenCity : ITableOperate
    {
        /// <summary>
        /// Gives the position of each cell in a row. SerializableTable reads cells by these values,
        /// not in sequence, so they must match the file's column order. A new column has to be
        /// inserted before MAX_RECORD, and the later values shift with it.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_RESOURCE = 0,
            ID_POSX = 1,
            ID_POSY = 2,
            ID_BALLDROP_TYPE = 3,
            ID_GRAVITY_TYPE = 4,
            ID_BALL_ENTER = 5,
            ID_BARRIER = 6,
            ID_GRAVITY_BALLTYPE = 7,
            ID_GRAVITY_POSX = 8,
            ID_GRAVITY_POSY = 9,
            ID_ISHAVE_DROPBOMB = 10,
            ID_BOMB_NUM = 11,
            ID_BOMB_COLOR = 12,
            ID_BOMB_BEGIN = 13,
            ID_BOMB_DROP_TIMES = 14,
            ID_ISHAVE_BOMB = 15,
            ID_BOMB_POSX = 16,
            ID_BOMB_POSY = 17,
            ID_BOMB_TYPE = 18,
            ID_ISHAVE_DROPICEBALL = 19,
            ID_ICEBALL_NUM = 20,
            ID_ICEBALL_BEGIN = 21,
            ID_DROPICEBALL_TYPE = 22,
            ID_ISHAVE_ICEBALL = 23,
            ID_ICEBALL_POSX = 24,
            ID_ICEBALL_POSY = 25,
            ID_ICEBALL_TYPE = 26,
            ID_ISHAVE_DROPGLASSBALL = 27,
            ID_GLASSBALL_NUM = 28,
            ID_GLASSBALL_BEGIN = 29,
            ID_ISHAVE_GLASSBALL = 30,
            ID_GLASSBALL_POSX = 31,
            ID_GLASSBALL_POSY = 32,
            ID_ISHAVE_ICE = 33,
            ID_ICE_TYE = 34,
            ID_ICE_POSX = 35,
            ID_ICE_POSY = 36,
            ID_ISHAVE_JELLY = 37,
            ID_JELLY_TYE = 38,
            ID_JELLY_POSX = 39,
            ID_JELLY_POSY = 40,
            ID_ISHAVE_FIREWALL = 41,
            ID_FIREWALL_POSX = 42,
            ID_FIREWALL_POSY = 43,
            ID_ISHAVE_DROPFIREBALL = 44,
            ID_FIREBALL_NUM = 45,
            ID_ISHAVE_PUTFIREBALL = 46,
            ID_FIREBALL_POSX = 47,
            ID_FIREBALL_POSY = 48,
            ID_TIME = 49,
            ID_PASS_TYPE = 50,
            ID_PARAM = 51,
            ID_SCORE1 = 52,
            ID_SCORE2 = 53,
            ID_SCORE3 = 54,
            ID_BALL_NEWPLAYER = 55,
            ID_MONSTER_GUIDE = 56,
            ID_GUIDE_INFO = 57,
            /// <summary>
            /// Is one past the last column index, so it equals the exact cell count a row must have
            /// (58). SerializableTable rejects any row with a different count.
            /// </summary>
            MAX_RECORD = 58
        }

        /// <summary>
        /// Is returned by GetInstanceFile, which passes it to the reader and puts it in every load
        /// error message.
        /// </summary>
        public const string TAB_FILE_DATA = "fuben_city.txt";

        /// <summary>
        /// These fields are assigned only inside SerializableTable on a newly created instance and
        /// have no setters, so a record cannot change after it is loaded. String fields hold the
        /// cell text exactly as read, and any splitting or parsing of it is left to callers.
        /// </summary>
        private string m_Barrier;
        private int m_GravityType;
        private int m_PosX;
        private int m_PosY;
        private string m_BallEnter;
        private string m_BallNewPlayer;
        private int m_BallDropType;
        private int m_BombBegin;
        private string m_BombColor;
        private string m_BombDropTimes;
        private int m_BombNum;
        private string m_BombPosX;
        private string m_BombPosY;
        private string m_BombType;
        private string m_DropIceBallType;
        private int m_FireBallNum;
        private string m_FireBallPosX;
        private string m_FireBallPosY;
        private string m_FireWallPosX;
        private string m_FireWallPosY;
        private int m_GlassBallBegin;
        private int m_GlassBallNum;
        private string m_GlassBallPosX;
        private string m_GlassBallPosY;
        private string m_GravityBallType;
        private string m_GravityPosX;
        private string m_GravityPosY;
        private string m_GuideInfo;
        private string m_IcePosX;
        private string m_IcePosY;
        private string m_IceType;
        private int m_IceBallBegin;
        private int m_IceBallNum;
        private string m_IceBallPosX;
        private string m_IceBallPosY;
        private string m_IceBallType;
        private int m_IsHaveBomb;
        private int m_IsHaveDropBomb;
        private int m_IsHaveDropFireBall;
        private int m_IsHaveDropGlassBall;
        private int m_IsHaveDropIceBall;
        private int m_IsHaveFireWall;
        private int m_IsHaveGlassBall;
        private int m_IsHaveIce;
        private int m_IsHaveIceBall;
        private int m_IsHaveJelly;
        private int m_IsHavePutFireBall;
        private string m_JellyPosX;
        private string m_JellyPosY;
        private string m_JellyType;
        private string m_MonsterGuide;
        private int m_Param;
        private string m_PassType;
        private string m_Resource;
        /// <summary>
        /// Is allocated by the field initializer, so each instance gets its own three-slot array.
        /// It is filled from ID_SCORE1 to ID_SCORE3 and can be read only through GetScorebyIndex.
        /// </summary>
        private int[] m_Score = new int[3];
        private int m_Time;

        /// <summary>
        /// Is the single source of the file name for both loading and error text.
        /// </summary>
        public string GetInstanceFile() {
            return TAB_FILE_DATA;
        }

        public string Barrier => m_Barrier;
        public int GravityType => m_GravityType;
        public int PosX => m_PosX;
        public int PosY => m_PosY;
        public string BallEnter => m_BallEnter;
        public string BallNewPlayer => m_BallNewPlayer;
        public int BallDropType => m_BallDropType;
        public int BombBegin => m_BombBegin;
        public string BombColor => m_BombColor;
        public string BombDropTimes => m_BombDropTimes;
        public int BombNum => m_BombNum;
        public string BombPosX => m_BombPosX;
        public string BombPosY => m_BombPosY;
        public string BombType => m_BombType;
        public string DropIceBallType => m_DropIceBallType;
        public int FireBallNum => m_FireBallNum;
        public string FireBallPosX => m_FireBallPosX;
        public string FireBallPosY => m_FireBallPosY;
        public string FireWallPosX => m_FireWallPosX;
        public string FireWallPosY => m_FireWallPosY;
        public int GlassBallBegin => m_GlassBallBegin;
        public int GlassBallNum => m_GlassBallNum;
        public string GlassBallPosX => m_GlassBallPosX;
        public string GlassBallPosY => m_GlassBallPosY;
        public string GravityBallType => m_GravityBallType;
        public string GravityPosX => m_GravityPosX;
        public string GravityPosY => m_GravityPosY;
        public string GuideInfo => m_GuideInfo;
        public string IcePosX => m_IcePosX;
        public string IcePosY => m_IcePosY;
        public string IceType => m_IceType;
        public int IceBallBegin => m_IceBallBegin;
        public int IceBallNum => m_IceBallNum;
        public string IceBallPosX => m_IceBallPosX;
        public string IceBallPosY => m_IceBallPosY;
        public string IceBallType => m_IceBallType;
        /// <summary>
        /// Flag-like IsHave* values are stored as the raw integer from the cell. Nothing restricts
        /// them to 0 or 1, so callers decide what any nonzero value means.
        /// </summary>
        public int IsHaveBomb => m_IsHaveBomb;
        public int IsHaveDropBomb => m_IsHaveDropBomb;
        public int IsHaveDropFireBall => m_IsHaveDropFireBall;
        public int IsHaveDropGlassBall => m_IsHaveDropGlassBall;
        public int IsHaveDropIceBall => m_IsHaveDropIceBall;
        public int IsHaveFireWall => m_IsHaveFireWall;
        public int IsHaveGlassBall => m_IsHaveGlassBall;
        public int IsHaveIce => m_IsHaveIce;
        public int IsHaveIceBall => m_IsHaveIceBall;
        public int IsHaveJelly => m_IsHaveJelly;
        public int IsHavePutFireBall => m_IsHavePutFireBall;
        public string JellyPosX => m_JellyPosX;
        public string JellyPosY => m_JellyPosY;
        public string JellyType => m_JellyType;
        public string MonsterGuide => m_MonsterGuide;
        public int Param => m_Param;
        public string PassType => m_PassType;
        public string Resource => m_Resource;

        /// <summary>
        /// Accepts only 0, 1 or 2, which map to ID_SCORE1, ID_SCORE2 and ID_SCORE3. Any other index
        /// returns -1 instead of throwing, so GetScorebyIndex(3) gives -1.
        /// </summary>
        public int GetScorebyIndex(int index) {
            if (index >= 0 && index < 3)
                return m_Score[index];
            return -1; 
        }

        public int Time => m_Time;

        /// <summary>
        /// Either returns true or throws TableException when the reader reports failure, so it
        /// never returns false. The caller's Hashtable is filled through the SerializableTable
        /// callback.
        /// </summary>
        public bool LoadTable(Hashtable _tab) {
            // The delegate is bound to this instance, but SerializableTable builds a separate
            // instance for each row, so this loader object is never stored in the table.
            if (!DataTable.ReaderPList(GetInstanceFile(), new SerializableTable(SerializableTable), _tab))
                throw TableException.Create("Load File{0} Fail!!!", GetInstanceFile());
            return true;
        }

        /// <summary>
        /// questl holds one row's cells, key is that row's identifier text, and _ht is the table
        /// passed to LoadTable. Each call adds exactly one entry or throws.
        /// </summary>
        public void SerializableTable(ArrayList questl, string key, Hashtable _ht) {
            // Rejects a null or empty key before any conversion. Convert.ToInt32 would turn null
            // into 0 and throw on an empty string, so this check gives a clearer error first.
            if (string.IsNullOrEmpty(key))
                throw TableException.Create("Read File{0} as key is Empty Fail!!!", GetInstanceFile());
            // A row with 57 or 59 cells fails here, before any field is touched. A misaligned row
            // therefore cannot produce a record whose values sit in the wrong fields.
            if (questl.Count != (int) _ID.MAX_RECORD)
                throw TableException.Create("Load {0} error as CodeSize:{1} not Equal DataSize:{2}", GetInstanceFile(), _ID.MAX_RECORD, questl.Count);
            // Throws FormatException for non-numeric text such as "A1" and OverflowException
            // beyond the int range, for example "3000000000". The key is stored as a boxed int, so
            // lookups in the Hashtable must use an int, not a string.
            int _key = Convert.ToInt32(key);
            Tab_FubenCity _instance = new Tab_FubenCity();
            // The `as string` cast yields null when a cell is not a string. String fields then
            // become null, and int fields become 0, because Convert.ToInt32 of a null string
            // returns 0.
            _instance.m_Resource = questl[(int) _ID.ID_RESOURCE] as string;
            // Convert.ToInt32 throws FormatException on an empty or non-numeric cell such as "" or
            // "1.5", and that exception leaves this method before the row is added. Surrounding
            // spaces are accepted, so " 12 " gives 12.
            _instance.m_PosX = Convert.ToInt32(questl[(int) _ID.ID_POSX] as string);
            _instance.m_PosY = Convert.ToInt32(questl[(int) _ID.ID_POSY] as string);
            _instance.m_BallDropType = Convert.ToInt32(questl[(int) _ID.ID_BALLDROP_TYPE] as string);
            _instance.m_GravityType = Convert.ToInt32(questl[(int) _ID.ID_GRAVITY_TYPE] as string);
            // Kept as raw text, like all string cells, with no format check at load time. A
            // malformed value only shows up where a caller parses it.
            _instance.m_BallEnter = questl[(int) _ID.ID_BALL_ENTER] as string;
            _instance.m_Barrier = questl[(int) _ID.ID_BARRIER] as string;
            _instance.m_GravityBallType = questl[(int) _ID.ID_GRAVITY_BALLTYPE] as string;
            _instance.m_GravityPosX = questl[(int) _ID.ID_GRAVITY_POSX] as string;
            _instance.m_GravityPosY = questl[(int) _ID.ID_GRAVITY_POSY] as string;
            // Is read out of field order relative to the class layout. This is harmless because
            // each cell is picked by its _ID value, so these assignments can be reordered freely.
            _instance.m_IsHaveDropBomb = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_DROPBOMB] as string);
            _instance.m_BombNum = Convert.ToInt32(questl[(int) _ID.ID_BOMB_NUM] as string);
            _instance.m_BombColor = questl[(int) _ID.ID_BOMB_COLOR] as string;
            _instance.m_BombBegin = Convert.ToInt32(questl[(int) _ID.ID_BOMB_BEGIN] as string);
            _instance.m_BombDropTimes = questl[(int) _ID.ID_BOMB_DROP_TIMES] as string;
            _instance.m_IsHaveBomb = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_BOMB] as string);
            _instance.m_BombPosX = questl[(int) _ID.ID_BOMB_POSX] as string;
            _instance.m_BombPosY = questl[(int) _ID.ID_BOMB_POSY] as string;
            _instance.m_BombType = questl[(int) _ID.ID_BOMB_TYPE] as string;
            _instance.m_IsHaveDropIceBall = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_DROPICEBALL] as string);
            _instance.m_IceBallNum = Convert.ToInt32(questl[(int) _ID.ID_ICEBALL_NUM] as string);
            _instance.m_IceBallBegin = Convert.ToInt32(questl[(int) _ID.ID_ICEBALL_BEGIN] as string);
            _instance.m_DropIceBallType = questl[(int) _ID.ID_DROPICEBALL_TYPE] as string;
            _instance.m_IsHaveIceBall = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_ICEBALL] as string);
            _instance.m_IceBallPosX = questl[(int) _ID.ID_ICEBALL_POSX] as string;
            _instance.m_IceBallPosY = questl[(int) _ID.ID_ICEBALL_POSY] as string;
            _instance.m_IceBallType = questl[(int) _ID.ID_ICEBALL_TYPE] as string;
            _instance.m_IsHaveDropGlassBall = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_DROPGLASSBALL] as string);
            _instance.m_GlassBallNum = Convert.ToInt32(questl[(int) _ID.ID_GLASSBALL_NUM] as string);
            _instance.m_GlassBallBegin = Convert.ToInt32(questl[(int) _ID.ID_GLASSBALL_BEGIN] as string);
            _instance.m_IsHaveGlassBall = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_GLASSBALL] as string);
            _instance.m_GlassBallPosX = questl[(int) _ID.ID_GLASSBALL_POSX] as string;
            _instance.m_GlassBallPosY = questl[(int) _ID.ID_GLASSBALL_POSY] as string;
            _instance.m_IsHaveIce = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_ICE] as string);
            // ID_ICE_TYE and ID_JELLY_TYE are the enum names as declared, and they feed m_IceType
            // and m_JellyType.
            _instance.m_IceType = questl[(int) _ID.ID_ICE_TYE] as string;
            _instance.m_IcePosX = questl[(int) _ID.ID_ICE_POSX] as string;
            _instance.m_IcePosY = questl[(int) _ID.ID_ICE_POSY] as string;
            _instance.m_IsHaveJelly = Convert.ToInt32(questl[(int)_ID.ID_ISHAVE_JELLY] as string);
            _instance.m_JellyType = questl[(int)_ID.ID_JELLY_TYE] as string;
            _instance.m_JellyPosX = questl[(int)_ID.ID_JELLY_POSX] as string;
            _instance.m_JellyPosY = questl[(int)_ID.ID_JELLY_POSY] as string;
            _instance.m_IsHaveFireWall = Convert.ToInt32(questl[(int)_ID.ID_ISHAVE_FIREWALL] as string);
            _instance.m_FireWallPosX = questl[(int)_ID.ID_FIREWALL_POSX] as string;
            _instance.m_FireWallPosY = questl[(int)_ID.ID_FIREWALL_POSY] as string;
            _instance.m_IsHaveDropFireBall = Convert.ToInt32(questl[(int)_ID.ID_ISHAVE_DROPFIREBALL] as string);
            _instance.m_FireBallNum = Convert.ToInt32(questl[(int) _ID.ID_FIREBALL_NUM] as string);
            _instance.m_IsHavePutFireBall = Convert.ToInt32(questl[(int) _ID.ID_ISHAVE_PUTFIREBALL] as string);
            _instance.m_FireBallPosX = questl[(int) _ID.ID_FIREBALL_POSX] as string;
            _instance.m_FireBallPosY = questl[(int) _ID.ID_FIREBALL_POSY] as string;
            // Is stored as an integer straight from the cell with no range check, so zero or
            // negative values load without error.
            _instance.m_Time = Convert.ToInt32(questl[(int) _ID.ID_TIME] as string);
            _instance.m_PassType = questl[(int) _ID.ID_PASS_TYPE] as string;
            _instance.m_Param = Convert.ToInt32(questl[(int) _ID.ID_PARAM] as string);
            // Fills score slots 0 to 2 in the same order that GetScorebyIndex returns them, so the
            // first score column is index 0.
            _instance.m_Score[0] = Convert.ToInt32(questl[(int) _ID.ID_SCORE1] as string);
            _instance.m_Score[1] = Convert.ToInt32(questl[(int) _ID.ID_SCORE2] as string);
            _instance.m_Score[2] = Convert.ToInt32(questl[(int) _ID.ID_SCORE3] as string);
            _instance.m_BallNewPlayer = questl[(int) _ID.ID_BALL_NEWPLAYER] as string;
            _instance.m_MonsterGuide = questl[(int) _ID.ID_MONSTER_GUIDE] as string;
            _instance.m_GuideInfo = questl[(int) _ID.ID_GUIDE_INFO] as string;
            // Hashtable.Add throws ArgumentException when the key is already present. A second row
            // with the same numeric key, including "7" and "07", which both convert to 7,
            // therefore fails the load instead of replacing the first record.
            _ht.Add(_key, _instance);
        }
    }
}
