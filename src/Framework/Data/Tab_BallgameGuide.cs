/*
 * Describes one row of the ballgame_guide table as three read-only string columns and supplies the
 * callbacks DataTable uses to load it. LoadTable passes the file name and SerializableTable to
 * DataTable.ReaderPList, which calls SerializableTable once per row. Each call checks the key and
 * the column count, builds a new row object and adds it to the shared Hashtable under the key
 * parsed as an int.
 */
using System.Collections;

namespace Framework.Data
{
	[System.Serializable]
	public class Tab_BallgameGuide : ITableOperate
    {
		/// <summary>
		/// Column positions within the list passed to SerializableTable, which excludes the key
		/// column. MAX_RECORD is the exact number of data columns a row must have.
		/// </summary>
		public enum _ID
            {
                INVLAID_INDEX = -1,
                ID_POSX = 0,
                ID_POSY = 1,
                ID_COLOR = 2,
                MAX_RECORD = 3,
            }

		public const string TableName = "ballgame_guide.txt";

		private string _Posx;
        #region
        public string Posx
            {
                get {
                        return _Posx;
                    }
            }
        #endregion //Posx

        private string _Posy;
        #region
        public string Posy
            {
                get {
                        return _Posy;
                    }
            }
        #endregion //Posy

        private string _Color;
        #region
        public string Color
            {
                get {
                        return _Color;
                    }
            }
        #endregion //Color

		public Tab_BallgameGuide ()
			{
				return;
			}

        public string GetInstanceFile ()
            {
                return "ballgame_guide.txt";
            }

        public bool LoadTable (System.Collections.Hashtable hashtable)
            {
                // A false return from ReaderPList, which happens on a row with an empty key,
                // becomes a TableException. Rows added before that row stay in hashtable.
                if (!Framework.Data.DataTable.ReaderPList (GetInstanceFile (), new SerializableTable (this.SerializableTable), hashtable))
                    {
                        throw Framework.Data.TableException.Create ("Load File{0} Fail!!!", new object[]{GetInstanceFile ()});
                    }

                return true;
            }

        public void SerializableTable (System.Collections.ArrayList DataList, string keyFile, System.Collections.Hashtable hashtable)
            {
                int key;
                Framework.Data.Tab_BallgameGuide data;

                if (string.IsNullOrEmpty (keyFile))
                    {
                        throw Framework.Data.TableException.Create ("Read File{0} as key is Empty Fail!!!", new object[]{GetInstanceFile ()});
                    }

                // Example: "5\t100\t200" gives two data columns instead of 3 and throws; extra
                // columns throw as well.
                if (DataList.Count != (int)Framework.Data.Tab_BallgameGuide._ID.MAX_RECORD)
                    {
                        throw Framework.Data.TableException.Create ("Load {0} error as CodeSize:{1} not Equal DataSize:{2}", new object[]{
                            GetInstanceFile (),
                            Framework.Data.Tab_BallgameGuide._ID.MAX_RECORD,
                            DataList.Count});
                    }

                // Convert.ToInt32 throws on a non-numeric key such as "a1", and Hashtable.Add
                // below throws if the same key appears twice in the file.
                key = System.Convert.ToInt32 (keyFile);

                data = new Framework.Data.Tab_BallgameGuide ();

                // The private fields can be set directly because this code is inside the same
                // class. Each value is the raw text of its column, with no parsing.
                data._Color = DataList[2] as string;

                data._Posx = DataList[0] as string;

                data._Posy = DataList[1] as string;

                hashtable.Add (key, data);
            }
        }
}
