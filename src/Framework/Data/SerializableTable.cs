using System.Collections;

namespace Framework.Data
{
    /// <summary>
    /// Called by DataTable.ReaderPList once per row: the row's cells after the key, the key text
    /// and the table to fill.
    /// </summary>
    public delegate void SerializableTable(ArrayList tbLines, string strKey, Hashtable ret);
}
