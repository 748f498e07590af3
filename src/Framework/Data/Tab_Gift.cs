/*
 * Loads gift.txt into a Hashtable of Tab_Gift rows keyed by integer ID, each row holding a time
 * string, a money type and amount, and ten item ID/count pairs. LoadTable passes
 * SerializableTable, the file name and the Hashtable to DataTable.ReaderPList, and turns a false
 * result into a TableException. SerializableTable validates a row and fills a new instance, whose
 * item pairs the two index getters then expose by slot.
 */
using System;
using System.Collections;

namespace Framework.Data
{
    [Serializable]
    public class Tab_Gift : ITableOperate
    {
        public string GetInstanceFile()
        {
            return "gift.txt";
        }

        #region ItemID
        /// <summary>
        /// Slot index is zero-based: 0 through 9 map to the ID_ITEM_ID1 through ID_ITEM_ID10
        /// columns. Any index outside that range returns -1 instead of throwing.
        /// </summary>
        public int GetItemIDbyIndex(int index)
        {
            
            if (0 > index || index >= 10)
            {
                return -1;
            }
            return this.vItemID[index];
        }
        #endregion

        #region ItemNum
        /// <summary>
        /// Uses the same 0 to 9 range as GetItemIDbyIndex. Index 3 returns the count parsed from
        /// ID_ITEM_NUM4, and an out-of-range index returns -1.
        /// </summary>
        public int GetItemNumbyIndex(int index)
        {
            if (0 > index || index >= 10)
            {
                return -1;
            }
            return this.vItemNum[index];
        }
        #endregion

        #region Field Define
        /// <summary>
        /// Starting at -1 puts ID_TIME at 0 and the money columns at 1 and 2, followed by
        /// alternating ID and count columns. Item k's ID sits at 2k+1 and its count at 2k+2, so
        /// ID_ITEM_NUM10 is 22 and MAX_RECORD is 23.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_TIME,
            ID_MONEY_TYPE,
            ID_MONEY_NUM,
            ID_ITEM_ID1,
            ID_ITEM_NUM1,
            ID_ITEM_ID2,
            ID_ITEM_NUM2,
            ID_ITEM_ID3,
            ID_ITEM_NUM3,
            ID_ITEM_ID4,
            ID_ITEM_NUM4,
            ID_ITEM_ID5,
            ID_ITEM_NUM5,
            ID_ITEM_ID6,
            ID_ITEM_NUM6,
            ID_ITEM_ID7,
            ID_ITEM_NUM7,
            ID_ITEM_ID8,
            ID_ITEM_NUM8,
            ID_ITEM_ID9,
            ID_ITEM_NUM9,
            ID_ITEM_ID10,
            ID_ITEM_NUM10,
            MAX_RECORD
        }

        #endregion

        #region Table Field
        /// <summary>
        /// Both arrays are sized 10 to match the ten item column pairs and the bounds checked in
        /// the getters. Index i pairs vItemID[i] with vItemNum[i].
        /// </summary>
        private int[] vItemID = new int[10];
        private int[] vItemNum = new int[10];
        private int m_nMoneyType;
        private int m_nMoneyNum;
        private String m_sTime;
        #endregion

        public const String TableFileName = "gift.txt";


        #region Field Accessor
        public int nMoneyType { get { return this.m_nMoneyType; } }
        public int nMoneyNum { get { return this.m_nMoneyNum; } }
        public String sTime { get { return this.m_sTime; } }
        #endregion

        public bool LoadTable(Hashtable hashTable)
        {
            if (false == DataTable.ReaderPList(this.GetInstanceFile(), this.SerializableTable, hashTable))
            {
                throw TableException.Create("Load File{0} Fail!!!", this.GetInstanceFile());
            }

            return true;
        }


        public void SerializableTable(ArrayList arrayList, String sKey, Hashtable hashTable)
        {
            // A row is rejected before parsing if its key is null or empty or if it does not have
            // exactly 23 cells, so every fixed index read below is in range.
            if (string.IsNullOrEmpty(sKey))
            {
                throw TableException.Create("Read File{0} as key is Empty Fail!!!", GetInstanceFile());
            }
            else if (arrayList.Count != (int)_ID.MAX_RECORD)
            {
                throw TableException.Create("Load {0} error as CodeSize:{1} not Equal DataSize:{2}",
                GetInstanceFile(), _ID.MAX_RECORD, arrayList.Count);
            }

            int nID = Convert.ToInt32(sKey);
            Tab_Gift kTable = new Tab_Gift();
            kTable.m_sTime = (arrayList[(int)_ID.ID_TIME] as String);
            // A cell that is not a string becomes null through "as", and Convert.ToInt32 turns
            // null into 0. Non-numeric text throws FormatException.
            kTable.m_nMoneyType = Convert.ToInt32((arrayList[(int)_ID.ID_MONEY_TYPE] as String));
            kTable.m_nMoneyNum = Convert.ToInt32((arrayList[(int)_ID.ID_MONEY_NUM] as String));
            // Item slot i reads columns ID_ITEM_ID(i+1) and ID_ITEM_NUM(i+1). For i = 0 those are
            // columns 3 and 4.
            kTable.vItemID[0] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID1] as String));
            kTable.vItemNum[0] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM1] as String));
            kTable.vItemID[1] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID2] as String));
            kTable.vItemNum[1] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM2] as String));
            kTable.vItemID[2] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID3] as String));
            kTable.vItemNum[2] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM3] as String));
            kTable.vItemID[3] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID4] as String));
            kTable.vItemNum[3] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM4] as String));
            kTable.vItemID[4] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID5] as String));
            kTable.vItemNum[4] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM5] as String));
            kTable.vItemID[5] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID6] as String));
            kTable.vItemNum[5] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM6] as String));
            kTable.vItemID[6] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID7] as String));
            kTable.vItemNum[6] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM7] as String));
            kTable.vItemID[7] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID8] as String));
            kTable.vItemNum[7] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM8] as String));
            kTable.vItemID[8] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID9] as String));
            kTable.vItemNum[8] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM9] as String));
            kTable.vItemID[9] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_ID10] as String));
            kTable.vItemNum[9] = Convert.ToInt32((arrayList[(int)_ID.ID_ITEM_NUM10] as String));
            // Hashtable.Add throws on a key that is already present, so two rows with the same
            // numeric ID, such as "7" and "07", stop the load.
            hashTable.Add(nID, kTable);
        }
    }
}
