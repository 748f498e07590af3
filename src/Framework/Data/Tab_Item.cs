/*
 * Loads item.txt into a Hashtable of Tab_Item rows keyed by integer ID, each holding an icon
 * string and integer name and description values. LoadTable hands the read to
 * DataTable.ReaderPList together with SerializableTable, and throws TableException on a false
 * result. SerializableTable validates and parses one row.
 */
using System;
using System.Collections;

namespace Framework.Data
{
    [Serializable]
    public class Tab_Item : ITableOperate
    {
        public string GetInstanceFile()
        {
            return "item.txt";
        }

        /// <summary>
        /// ID_ICON is 0, ID_NAME is 1 and ID_DESCRIBE is 2, giving MAX_RECORD 3 cells per row.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_ICON,
            ID_NAME,
            ID_DESCRIBE,
            MAX_RECORD
        }

        #region Table Field
        private int m_nDescribe;
        private String m_sIcon;
        private int m_nName;
        #endregion

        public const String TableFileName = "item.txt";

        public Tab_Item()
        {
        }

        #region Field Accessor
        public int nDescribe { get { return this.m_nDescribe; } }
        public String sIcon { get { return this.m_sIcon; } }
        public int nName { get { return this.m_nName; } }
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
            Tab_Item kTable = new Tab_Item();
            // Fields are filled by enum index, not in column order, so reordering these
            // assignments changes nothing. A non-numeric name or description cell makes
            // Convert.ToInt32 throw.
            kTable.m_nDescribe = Convert.ToInt32((arrayList[(int)_ID.ID_DESCRIBE] as String));
            kTable.m_sIcon = (arrayList[(int)_ID.ID_ICON] as String);
            kTable.m_nName = Convert.ToInt32((arrayList[(int)_ID.ID_NAME] as String));
            // A duplicate numeric ID makes Hashtable.Add throw, which ends the processing of this
            // row.
            hashTable.Add(nID, kTable);
        }
    }
}
