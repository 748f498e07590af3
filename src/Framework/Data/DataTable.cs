/*
 * Holds one lazily filled, process-wide cache per game data table, plus the shared parser that
 * fills them. Each GetX method checks whether its static Hashtable is still empty. If it is, the
 * method creates a temporary row object whose LoadTable call runs ReaderPList. ReaderPList reads a
 * tab-separated text resource and hands each row to that row type's SerializableTable callback,
 * which builds a typed row and adds it under its integer key. GetXByID then looks a key up in the
 * filled cache and returns null when the key is absent. Nothing in this class clears a table, so
 * once a table is filled its getter keeps returning the same Hashtable.
 */
using System.Collections;

namespace Framework.Data
{
	/// <summary>
	/// 数据表
	/// </summary>
    [System.Serializable]
    public class DataTable : object
    {
        /// <summary>
        /// Static flag that the static constructor sets to false alongside creating the table
        /// caches.
        /// </summary>
        public static bool IsBackgroundMusic;

        /// <summary>
        /// One cache per table, keyed by the integer id parsed from each row's first column, with
        /// row objects of the matching Tab_ type as values. A table with a count of zero is treated
        /// as not yet loaded.
        /// </summary>
        private static Hashtable _tabBallgameGuide;
		private static Hashtable _tabFubenArea;
		private static Hashtable _tabFubenBarrier;
		private static Hashtable _tabFubenCity;
		private static Hashtable _tabGift;
		private static Hashtable _tabGuideInfo;
		private static Hashtable _TabItem;
		private static Hashtable _TabLanguage;
		private static Hashtable _TabShop;

        public DataTable ()
            {
                return;
            }

        /// <summary>
        /// Creates every cache as an empty Hashtable before first use, so the getters' Count checks
        /// never meet a null table.
        /// </summary>
        static DataTable ()
            {
                _tabFubenArea = new System.Collections.Hashtable ();

                _tabFubenBarrier = new System.Collections.Hashtable ();

                _tabFubenCity = new System.Collections.Hashtable ();

                _tabGift = new System.Collections.Hashtable ();

                IsBackgroundMusic = false;

                _tabGuideInfo = new System.Collections.Hashtable ();

                _tabBallgameGuide = new System.Collections.Hashtable ();

                _TabShop = new System.Collections.Hashtable ();

                _TabItem = new System.Collections.Hashtable ();

                _TabLanguage = new System.Collections.Hashtable ();

                return;
            }

        /// <summary>
        /// Parses one tab-separated table resource and feeds it to delegateSerial row by row; the
        /// callback is expected to add the parsed row into hashtable. Returns true when every
        /// non-blank line had a key, and false at the first line whose first column is empty. Rows
        /// handled before that point stay in hashtable, and exceptions from the loader or the
        /// callback propagate unchanged.
        /// </summary>
        public static bool ReaderPList (string pListName, Framework.Data.SerializableTable delegateSerial, System.Collections.Hashtable hashtable)
            {
                string[] filename;
                string content;
                string[] lines;
                string line;
                string[] columns;
                int i;
                string key;
                System.Collections.ArrayList list;
                int j;

                // Only the part before the first dot is used, so "ballgame_guide.txt" becomes the
                // resource path "TableData/ballgame_guide". A name with more dots keeps only its
                // first segment.
                filename = pListName.Split (new System.Char[]{'.'});

                content = Game.ResourceMgr.LoadTextSync ("TableData/" + filename [0]);

                // Lines are split on '\n' alone, so each row must sit on one line. A blank line,
                // including the empty piece after a final newline, is skipped below.
                lines = content.Split (new System.Char[]{'\n'});

                for (i = 0; i < lines.Length; i++)
                    {
                        line = lines[i];

                        if (string.IsNullOrEmpty (line))
                            {
                                continue;
                            }

                        // Example: the line "7\t10\t20\tred" gives key "7" and the list ["10",
                        // "20", "red"]. The key column is not in the list, so callbacks compare
                        // the list count with the number of data columns only.
                        columns = line.Split (new System.Char[]{'\t'});

                        if (columns.Length == 0)
                            {
                                continue;
                            }

                        key = columns[0];

                        // A row with an empty first column, such as one that starts with a tab,
                        // stops the whole read with false instead of being skipped like a blank
                        // line.
                        if (string.IsNullOrEmpty (key))
                            {
                                return false;
                            }

                        list = new System.Collections.ArrayList ();

                        for (j = 1; j < columns.Length; j++)
                            {
                                list.Add (columns[j]);
                            }

                        // The callback does the parsing and the insertion; this method neither
                        // checks for duplicate keys nor writes to hashtable itself.
                        delegateSerial (list, key, hashtable);
                    }

                return true;
            }

        /// <summary>
        /// On the first call with an empty cache, loads ballgame_guide through a temporary
        /// Tab_BallgameGuide, whose LoadTable throws on failure; later calls return the cached
        /// table. A file with no data rows leaves the count at zero, so every call reads the file
        /// again. If loading throws part way, the rows added before the failure remain, and the
        /// next call treats the table as loaded.
        /// </summary>
        public static System.Collections.Hashtable GetBallgameGuide ()
            {
                Framework.Data.Tab_BallgameGuide tabBallgameGuide;

                if (DataTable._tabBallgameGuide.Count <= 0)
                    {
                        tabBallgameGuide = new Framework.Data.Tab_BallgameGuide ();

                        tabBallgameGuide.LoadTable (DataTable._tabBallgameGuide);
                    }

                return DataTable._tabBallgameGuide;
            }

        /// <summary>
        /// Same lazy pattern as GetBallgameGuide, applied to the fuben_area cache and its row type.
        /// </summary>
        public static System.Collections.Hashtable GetFubenArea ()
            {
                Framework.Data.Tab_FubenArea tabFubenArea;

                if (DataTable._tabFubenArea.Count <= 0)
                    {
                        tabFubenArea = new Framework.Data.Tab_FubenArea ();

                        tabFubenArea.LoadTable (DataTable._tabFubenArea);
                    }

                return DataTable._tabFubenArea;
            }

        public static System.Collections.Hashtable GetFubenBarrier ()
            {
                Framework.Data.Tab_FubenBarrier tabFubenBarrier;

                if (DataTable._tabFubenBarrier.Count <= 0)
                    {
                        tabFubenBarrier = new Framework.Data.Tab_FubenBarrier ();

                        tabFubenBarrier.LoadTable (DataTable._tabFubenBarrier);
                    }

                return DataTable._tabFubenBarrier;
            }

        public static System.Collections.Hashtable GetFubenCity ()
            {
                Framework.Data.Tab_FubenCity tabFubenCity;

                if (DataTable._tabFubenCity.Count <= 0)
                    {
                        tabFubenCity = new Framework.Data.Tab_FubenCity ();

                        tabFubenCity.LoadTable (DataTable._tabFubenCity);
                    }

                return DataTable._tabFubenCity;
            }

        public static System.Collections.Hashtable GetGift ()
            {
                Framework.Data.Tab_Gift tabGift;

                if (DataTable._tabGift.Count <= 0)
                    {
                        tabGift = new Framework.Data.Tab_Gift ();

                        tabGift.LoadTable (DataTable._tabGift);
                    }

                return DataTable._tabGift;
            }

        public static System.Collections.Hashtable GetGuideInfo ()
            {
                Framework.Data.Tab_GuideInfo tabGuideInfo;

                if (DataTable._tabGuideInfo.Count <= 0)
                    {
                        tabGuideInfo = new Framework.Data.Tab_GuideInfo ();

                        tabGuideInfo.LoadTable (DataTable._tabGuideInfo);
                    }

                return DataTable._tabGuideInfo;
            }

        /// <summary>
        /// Same lazy pattern, for the item cache.
        /// </summary>
        public static System.Collections.Hashtable GetItem ()
            {
                Framework.Data.Tab_Item tabItem;

                if (DataTable._TabItem.Count <= 0)
                    {
                        tabItem = new Framework.Data.Tab_Item ();

                        tabItem.LoadTable (DataTable._TabItem);
                    }

                return DataTable._TabItem;
            }

        public static System.Collections.Hashtable GetLanguage ()
            {
                Framework.Data.Tab_Language tabLanguage;

                if (DataTable._TabLanguage.Count <= 0)
                    {
                        tabLanguage = new Framework.Data.Tab_Language ();

                        tabLanguage.LoadTable (DataTable._TabLanguage);
                    }

                return DataTable._TabLanguage;
            }

        /// <summary>
        /// Same lazy pattern, for the shop cache.
        /// </summary>
        public static System.Collections.Hashtable GetShop ()
            {
                Framework.Data.Tab_Shop tabShop;

                if (DataTable._TabShop.Count <= 0)
                    {
                        tabShop = new Framework.Data.Tab_Shop ();

                        tabShop.LoadTable (DataTable._TabShop);
                    }

                return DataTable._TabShop;
            }

        /// <summary>
        /// Builds a new list on each call holding the file names of the nine tables cached by this
        /// class, in the same order as the getters. A caller can change its copy without affecting
        /// other callers.
        /// </summary>
        public static System.Collections.ArrayList GetAllTableName ()
            {
                System.Collections.ArrayList arrayList;

                arrayList = new System.Collections.ArrayList ();

                arrayList.Add ("ballgame_guide.txt");

                arrayList.Add ("fuben_area.txt");

                arrayList.Add ("fuben_barrier.txt");

                arrayList.Add ("fuben_city.txt");

                arrayList.Add ("gift.txt");

                arrayList.Add ("guide_info.txt");

                arrayList.Add ("item.txt");

                arrayList.Add ("language.txt");

                arrayList.Add ("shop.txt");

                return arrayList;
            }

        /// <summary>
        /// Looks up one row by id, loading the table first if needed. The int id is boxed as an
        /// Int32, which matches the keys added by Tab_BallgameGuide.SerializableTable. A missing id
        /// returns null, and so would a stored value of another type because of the as cast.
        /// </summary>
        public static Framework.Data.Tab_BallgameGuide GetBallgameGuideByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_BallgameGuide result;

                hashtable = DataTable.GetBallgameGuide ();

                // GetBallgameGuide returns this same field, so indexing the field below reads the
                // table that was just checked.
                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabBallgameGuide[id] as Framework.Data.Tab_BallgameGuide;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_FubenArea GetFubenAreaByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_FubenArea result;

                hashtable = DataTable.GetFubenArea ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabFubenArea[id] as Framework.Data.Tab_FubenArea;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_FubenBarrier GetFubenBarrierByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_FubenBarrier result;

                hashtable = DataTable.GetFubenBarrier ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabFubenBarrier[id] as Framework.Data.Tab_FubenBarrier;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_FubenCity GetFubenCityByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_FubenCity result;

                hashtable = DataTable.GetFubenCity ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabFubenCity[id] as Framework.Data.Tab_FubenCity;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_Gift GetGiftByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_Gift result;

                hashtable = DataTable.GetGift ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabGift[id] as Framework.Data.Tab_Gift;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_GuideInfo GetGuideInfoByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_GuideInfo result;

                hashtable = DataTable.GetGuideInfo ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._tabGuideInfo[id] as Framework.Data.Tab_GuideInfo;

                        return result;
                    }

                return null;
            }

        /// <summary>
        /// Same lookup as GetBallgameGuideByID, against the item cache; returns null when the id is
        /// absent.
        /// </summary>
        public static Framework.Data.Tab_Item GetItemByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_Item result;

                hashtable = DataTable.GetItem ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._TabItem[id] as Framework.Data.Tab_Item;

                        return result;
                    }

                return null;
            }

        public static Framework.Data.Tab_Language GetLanguageByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_Language result;

                hashtable = DataTable.GetLanguage ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._TabLanguage[id] as Framework.Data.Tab_Language;

                        return result;
                    }

                return null;
            }

        /// <summary>
        /// Same lookup against the shop cache, loading it on first use.
        /// </summary>
        public static Framework.Data.Tab_Shop GetShopByID (int id)
            {
                System.Collections.Hashtable hashtable;
                Framework.Data.Tab_Shop result;

                hashtable = DataTable.GetShop ();

                if (hashtable.ContainsKey (id))
                    {
                        result = DataTable._TabShop[id] as Framework.Data.Tab_Shop;

                        return result;
                    }

                return null;
            }
        }
}
