/*
 * Loads the language table. LoadTable has DataTable.ReaderPList read language.txt and call
 * SerializableTable once per row. That method checks the row has exactly two cells and parses the
 * key as an int. It then stores a new Tab_Language holding the English and simplified Chinese text
 * under that id. The instance that calls LoadTable only acts as the loader, since each row gets
 * its own object.
 */
using System;
using System.Collections;

namespace Framework.Data
{
    /// <summary>
    /// One text row: the English and the simplified Chinese text of a language id.
    /// </summary>
    [Serializable]
    public class Tab_Language : ITableOperate
    {
        public string GetInstanceFile()
        {
            return "language.txt";
        }

        /// <summary>
        /// The _ID values are cell positions after the key: English is at 0 and Chinese at 1.
        /// MAX_RECORD, 2, is the cell count every row must have.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_VALUE_EN,
            ID_VALUE_ZH_CN,
            MAX_RECORD
        }

        #region Table Field
        private String m_Value_en;
        private String m_Value_zh_cn;
        #endregion

        public const String TableFileName = "language.txt";

        public Tab_Language()
        {
        }

        #region Field Accessor
        public String Value_en { get { return this.m_Value_en; } }
        public String Value_zh_cn { get { return this.m_Value_zh_cn; } }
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

            // A non-numeric key makes Convert.ToInt32 throw, and an id seen twice makes
            // Hashtable.Add throw ArgumentException.
            int nID = Convert.ToInt32(sKey);
            Tab_Language kTable = new Tab_Language();
            kTable.m_Value_en = (arrayList[(int)_ID.ID_VALUE_EN] as String);
            kTable.m_Value_zh_cn = (arrayList[(int)_ID.ID_VALUE_ZH_CN] as String);
            hashTable.Add(nID, kTable);
        }
    }
}
