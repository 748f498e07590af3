/*
 * Loads fuben_barrier.txt into a caller-supplied Hashtable, mapping each integer row key to a
 * Tab_FubenBarrier record. The record holds a resource name, x/y/z position and rotation.
 * LoadTable hands the file name and SerializableTable to DataTable.ReaderPList, which invokes
 * SerializableTable per row. That callback checks for exactly five columns, copies them as strings
 * and adds the record.
 */
using System;
using System.Collections;

namespace Framework.Data
{
#region Table(tab_fuben_barrier)  

	/// <summary>
	/// 文件{fuben_barrier.txt}用于描述设定一些关卡的障碍的预设体
	/// </summary>
	[Serializable]
	public class Tab_FubenBarrier : ITableOperate
	{
	  	/// <summary>
	  	/// Used by GetInstanceFile for reading and in every error message.
	  	/// </summary>
	  	public const string FILE_NAME = "fuben_barrier.txt";
		/// <summary>
		/// 代表所有数据的枚举
		/// </summary>
		public enum _ID : int
		{
		   /// <summary>
		   /// 无效的索引
		   /// </summary>
		   INVLAID_INDEX = -1,
		   /// <summary>
		   /// 障碍预设体
		   /// </summary>
		   ID_RESOURCE = 0, 
		   /// <summary>
		   /// X轴坐标position
		   /// </summary>
		   ID_POSX = 1, 
		   /// <summary>
		   /// Y轴坐标position
		   /// </summary>
		   ID_POSY = 2, 
		   /// <summary>
		   /// Z轴坐标position
		   /// </summary>
		   ID_POSZ = 3, 
		   /// <summary>
		   /// 旋转值rotation
		   /// </summary>
		   ID_ROTATION = 4, 
		   /// <summary>
		   /// 本表记录数
		   /// </summary>
		   MAX_RECORD = 5,
		};
	
	    public string resource 
	    {
            get { return _resource; }
        }
	   /// <summary>
	   /// Position and rotation stay raw strings; no number parsing happens here, so bad numeric
	   /// text passes loading unnoticed.
	   /// </summary>
	   public string posx 
	   {
            get { return _posx; }
        }
	   public string posy 
	   {
            get { return _posy; }
        }
	   public string posz 
	   {
            get { return _posz; }
        }
	   public string rotation 
	   {
            get { return _rotation; }
        }
	
		/// <summary>
		/// 载入索引表
		/// </summary>
		public bool LoadTable(Hashtable ret)
		{
	        // Any false result from ReaderPList becomes an exception, so a successful call always
	        // returns true.
	        if (!DataTable.ReaderPList(this.GetInstanceFile(), new SerializableTable(this.SerializableTable), ret))
	        {
	            throw TableException.Create("Load File{0} Fail!!!", this.GetInstanceFile());
	        }
	        return true;
	     }
	
	
	     /// <summary>
	     /// 序列化表格
	     /// </summary>
	     public void SerializableTable(ArrayList tbLines, string strKey, Hashtable ret)
	     {
	           ///  先由用户解析从外部读进来的表格的原始内容
	
	           ///  存储键为字符串型的值
	           if (string.IsNullOrEmpty(strKey))
	               throw TableException.Create("Read File{0} as key is Empty Fail!!!",GetInstanceFile());
	
	           ///  对于记录里面的字段个数不等于表格的总字段个数
	           if(tbLines.Count != (int)_ID.MAX_RECORD)
	              throw TableException.Create("Load {0} error as CodeSize:{1} not Equal DataSize:{2}", GetInstanceFile() ,_ID.MAX_RECORD,tbLines.Count);

	           ///  读取键,如果是别的类型，请手动修改这里转换的代码
	           int key = Convert.ToInt32(strKey);

             Tab_FubenBarrier item = null;
            // Runs exactly once; the break after Add ends it.
            while (true)
            {
                if (tbLines == null)
                { break; }

                item = new Tab_FubenBarrier();
                // Copies with as string, so an element that is not a string is stored as null
                // rather than throwing.
                item._resource = tbLines[(int)_ID.ID_RESOURCE] as string;
                item._posx = tbLines[(int)_ID.ID_POSX] as string;
                item._posy = tbLines[(int)_ID.ID_POSY] as string;
                item._posz = tbLines[(int)_ID.ID_POSZ] as string;
                item._rotation = tbLines[(int)_ID.ID_ROTATION] as string;

                // A duplicate key makes Hashtable.Add throw ArgumentException, failing the whole
                // load.
                ret.Add(key, item);
                break;
            }
            
	      }


	
		    /// <summary>
		    /// Set only by SerializableTable on a fresh instance, so records stay read-only through
		    /// their getters.
		    /// </summary>
		    private string _resource; 
		    private string _posx; 
		    private string _posy; 
		    private string _posz; 
		    private string _rotation; 

		/// <summary>
		/// 文件名字
		/// </summary>
		public  string GetInstanceFile()
		{
			return Tab_FubenBarrier.FILE_NAME;
		}

	}
#endregion

}
