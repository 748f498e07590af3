/*
 * Turns each row of fuben_area.txt into a read-only Tab_FubenArea record and stores it in a
 * caller-supplied Hashtable under the row's integer key. LoadTable passes the file name and the
 * SerializableTable callback to DataTable.ReaderPList, which fills that table. SerializableTable
 * then checks one row's key and column count, parses the nine columns and adds the record. Values
 * are exposed only through getters, because the private fields are set solely by SerializableTable
 * on a freshly created instance.
 */
using System;
using System.Collections;

namespace Framework.Data
{
#region Table(tab_fuben_area)  

	/// <summary>
	/// 文件{fuben_area.txt}用于描述游戏地图关卡
	/// </summary>
	[Serializable]
	public class Tab_FubenArea : ITableOperate
	{
	  	/// <summary>
	  	/// Reaches DataTable.ReaderPList through GetInstanceFile and appears in every load error
	  	/// message.
	  	/// </summary>
	  	public const string FILE_NAME = "fuben_area.txt";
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
		   /// 区域名字
		   /// </summary>
		   ID_NAME = 0, 
		   /// <summary>
		   /// 背景图
		   /// </summary>
		   ID_RESOURCE_BG = 1, 
		   /// <summary>
		   /// 预设
		   /// </summary>
		   ID_RESOURCE_PREFAB = 2, 
		   /// <summary>
		   /// 贴图
		   /// </summary>
		   ID_RESOURCE_JOINT = 3, 
		   /// <summary>
		   /// 地图
		   /// </summary>
		   ID_RESOURCE_BASE = 4, 
		   /// <summary>
		   /// 开始剧本限制Story.txt的iD
		   /// </summary>
		   ID_STORY_BEGIN = 5, 
		   /// <summary>
		   /// 结束剧本限制Story.txt的iD
		   /// </summary>
		   ID_STORY_END = 6, 
		   /// <summary>
		   /// 城市ID开始
		   /// </summary>
		   ID_CITYID_BEGIN = 7, 
		   /// <summary>
		   /// 城市ID结束
		   /// </summary>
		   ID_CITYID_END = 8, 
		   /// <summary>
		   /// 本表记录数
		   /// </summary>
		   MAX_RECORD = 9,
		};
	
	   /// <summary>
	   /// Comes from column 0 (ID_NAME), parsed as an integer, so this holds a numeric id rather
	   /// than display text.
	   /// </summary>
	   public int nameid 
	   {
            get { return _nameid; }
        }
	   public string img 
	   {
            get { return _img; }
        }
	   public string prefabimg 
	   {
            get { return _prefabimg; }
        }
	   public string jointimg 
	   {
            get { return _jointimg; }
        }
	   public string baseimg 
	   {
            get { return _baseimg; }
        }
	   public int storybiginid 
	   {
            get { return _storybiginid; }
        }
	   public int storyendid 
	   {
            get { return _storyendid; }
        }
	   public int cityidbegin 
	   {
            get { return _cityidbegin; }
        }
	   public int cityidend 
	   {
            get { return _cityidend; }
        }
	
		/// <summary>
		/// 载入索引表
		/// </summary>
		public bool LoadTable(Hashtable ret)
		{
	        // The method group is wrapped in a SerializableTable delegate and used as the per-row
	        // callback. A false result is turned into an exception, so the method returns true
	        // whenever it returns at all.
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

                // The loop body runs once and then breaks; it only groups the parsing of one row.
                Tab_FubenArea item = null;

                while (true)
                {
                    if (tbLines == null) { break; }

                    item = new Tab_FubenArea();
                    // An element that is not a string becomes null under as, and Convert.ToInt32
                    // turns null into 0. Non-numeric text throws FormatException and stops the
                    // load.
                    item._nameid = Convert.ToInt32((tbLines[(int)_ID.ID_NAME]) as string);
                    item._baseimg = (tbLines[(int)_ID.ID_RESOURCE_BASE]) as string;
                    item._img = (tbLines[(int)_ID.ID_RESOURCE_BG]) as string;
                    item._prefabimg = (tbLines[(int)_ID.ID_RESOURCE_PREFAB]) as string;
                    item._jointimg = (tbLines[(int)_ID.ID_RESOURCE_JOINT]) as string;
                    item._storybiginid = Convert.ToInt32((tbLines[(int)_ID.ID_STORY_BEGIN]) as string);
                    item._storyendid = Convert.ToInt32((tbLines[(int)_ID.ID_STORY_END]) as string);
                    // Column order in the assignments is free, since each field reads its own
                    // fixed index from _ID, for example index 8 for cityidend.
                    item._cityidend = Convert.ToInt32((tbLines[(int)_ID.ID_CITYID_END]) as string);
                    item._cityidbegin = Convert.ToInt32((tbLines[(int)_ID.ID_CITYID_BEGIN]) as string);

                    // Hashtable.Add throws ArgumentException when a key is already present, so two
                    // rows keyed "12" abort the load instead of overwriting.
                    ret.Add(key, item);
                    break;
                }


	      }


	
		    /// <summary>
		    /// These are written only inside SerializableTable on a new instance, so other code can
		    /// read a record but never change it.
		    /// </summary>
		    private int _nameid; 
		    private string _img; 
		    private string _prefabimg; 
		    private string _jointimg; 
		    private string _baseimg; 
		    private int _storybiginid; 
		    private int _storyendid; 
		    private int _cityidbegin; 
		    private int _cityidend; 

		/// <summary>
		/// 文件名字
		/// </summary>
		public  string GetInstanceFile()
		{
			return Tab_FubenArea.FILE_NAME;
		}

	}
#endregion

}
