/*
 * Loads guide_info.txt into a Hashtable keyed by integer row ID, with each value a Tab_GuideInfo
 * holding a type, a resource string, a language number and an X/Y position. LoadTable passes
 * SerializableTable to DataTable.ReaderPList and raises TableException if that returns false.
 * SerializableTable checks and parses a single row.
 */
using System;
using System.Collections;

namespace Framework.Data
{
    [Serializable]
    public class Tab_GuideInfo : ITableOperate
    {
        public string GetInstanceFile()
        {
            return "guide_info.txt";
        }

        /// <summary>
        /// With INVLAID_INDEX at -1, ID_TYPE is 0 and ID_POSY is 4, so MAX_RECORD is 5 and a row
        /// must have exactly five cells.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_TYPE,
            ID_RESOURCE,
            ID_LANGUAGE,
            ID_POSX,
            ID_POSY,
            MAX_RECORD
        }

        #region Table Field
        private int m_nLanguage;
        private int m_nPosX;
        private int m_nPosY;
        private String m_sResource;
        private int m_nType;
        #endregion

        public const String TableFileName = "guide_info.txt";

        public Tab_GuideInfo()
        {
        }

        #region Field Accessor
        public int nLanguage { get { return this.m_nLanguage; } }
        public int nPosX { get { return this.m_nPosX; } }
        public int nPosY { get { return this.m_nPosY; } }
        public String sResource { get { return this.m_sResource; } }
        public int nType { get { return this.m_nType; } }
        #endregion

        public bool LoadTable(Hashtable hashTable)
        {
            if (false == DataTable.ReaderPList(this.GetInstanceFile(), this.SerializableTable, hashTable))
            {
                throw TableException.Create("Load File{0} Fail!!!", this.GetInstanceFile());
            }

            return true;
        }


        /// <summary>
        /// Checks run before any parsing: an empty key, or a cell count other than 5, throws
        /// TableException naming the expected and actual sizes.
        /// </summary>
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
            Tab_GuideInfo kTable = new Tab_GuideInfo();
            kTable.m_nType = Convert.ToInt32((arrayList[(int)_ID.ID_TYPE] as String));
            // Only the resource stays as text. The other four cells go through Convert.ToInt32,
            // where a null cell gives 0 and non-numeric text throws.
            kTable.m_sResource = (arrayList[(int)_ID.ID_RESOURCE] as String);
            kTable.m_nLanguage = Convert.ToInt32((arrayList[(int)_ID.ID_LANGUAGE] as String));
            kTable.m_nPosX = Convert.ToInt32((arrayList[(int)_ID.ID_POSX] as String));
            kTable.m_nPosY = Convert.ToInt32((arrayList[(int)_ID.ID_POSY] as String));
            hashTable.Add(nID, kTable);
        }
    }
}
