/*
 * Loads fuben_map.txt into a Hashtable keyed by integer row ID, with each value a Tab_FubenMap
 * holding a resource string and an X/Y position. LoadTable passes the file name, SerializableTable
 * and the Hashtable to DataTable.ReaderPList, and throws TableException if that call returns
 * false. SerializableTable checks one row's key and cell count, then parses the cells into a new
 * instance and adds it under the key.
 */
using System;
using System.Collections;

namespace Framework.Data
{
    [Serializable]
    public class Tab_FubenMap : ITableOperate
    {
        public string GetInstanceFile()
        {
            return "fuben_map.txt";
        }

        /// <summary>
        /// Column positions in a row. Counting from -1 puts ID_RESOURCE at 0, ID_POSX at 1 and
        /// ID_POSY at 2, so MAX_RECORD is 3, the exact cell count a row must have.
        /// </summary>
        public enum _ID
        {
            INVLAID_INDEX = -1,
            ID_RESOURCE,
            ID_POSX,
            ID_POSY,
            MAX_RECORD
        }

        #region Table Field
        private int m_nPosX;
        private int m_nPosY;
        private String m_sResource;
        #endregion

        public const String TableFileName = "fuben_map.txt";

        public Tab_FubenMap()
        {
        }

        #region Field Accessor
        public int nPosX { get { return this.m_nPosX; } }
        public int nPosY { get { return this.m_nPosY; } }
        public String sResource { get { return this.m_sResource; } }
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

            // A key such as "12" becomes 12. A non-numeric key makes Convert.ToInt32 throw, and a
            // repeated ID makes Hashtable.Add throw.
            int nID = Convert.ToInt32(sKey);
            Tab_FubenMap kTable = new Tab_FubenMap();
            kTable.m_sResource = (arrayList[(int)_ID.ID_RESOURCE] as String);
            kTable.m_nPosX = Convert.ToInt32((arrayList[(int)_ID.ID_POSX] as String));
            kTable.m_nPosY = Convert.ToInt32((arrayList[(int)_ID.ID_POSY] as String));
            hashTable.Add(nID, kTable);
        }
    }
}
