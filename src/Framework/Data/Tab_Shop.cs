/*
 * Holds one record of the shop table and loads the whole table. LoadTable passes the file name and
 * the SerializableTable method to DataTable.ReaderPList, together with the caller's Hashtable.
 * SerializableTable turns one row into a new Tab_Shop and adds it under its integer key. A row is
 * stored only if its key is non-empty and its column count equals MAX_RECORD. A reader failure, an
 * empty key or a wrong column count raises a TableException, so LoadTable either returns true or
 * throws.
 */
namespace Framework.Data
{
	[System.Serializable]
	public class Tab_Shop : ITableOperate
	{
	    #region 定义数据表的表头索引id

		/// <summary>
		/// Column positions within a row, also used as the expected column count, so adding a
		/// column means inserting it before MAX_RECORD and keeping the numbers in order.
		/// </summary>
		public enum _ID
		{
			INVLAID_INDEX = -1,
			ID_ICON = 0,
			ID_NAME = 1,
			ID_DESCRIBE = 2,
			ID_NUMBER = 3,
			ID_DISCOUNT = 4,
			ID_PRICE_RMB = 5,
			ID_COST_RMB = 6,
			ID_PRICE_DIAMOND = 7,
			ID_COST_DIAMOND = 8,
			ID_ITEM_ID = 9,
			ID_PAY_CODE = 10,
			
			MAX_RECORD = 11
		}
        #endregion

        public Tab_Shop()
        {
        }

        //---------------------------------------------
		/// <summary>
        /// 获取读取数据的文件名
        /// </summary>
        /// <returns></returns>
        public string GetInstanceFile()
        {
            return  TableFile;
        }

        #region  定义CSV表数据输入时的Key 值 
        /// <summary>
        /// File name passed to the reader and repeated in every load error message.
        /// </summary>
        public const string TableFile = "shop.txt";
        #endregion

        #region CSV表格的列名定义
        //列名                                   //说明               
        /*  icon                                    //商品图标        */                                   
        /*  name                                    //商品名称        */                                   
        /*  describe                                //商品描述        */                                   
        /*  number                                  //商品数量        */                                   
        /*  discount                                //折扣            */                                   
        /*  price_RMB                               //特价价格RMB     */                                   
        /*  cost_RMB                                //原价价格RMB     */                                   
        /*  price_diamond                           //特价价格钻石    */                                   
        /*  cost_diamond                            //原价价格钻石    */                                   
        /*  item_id                                 //购买道具id      */                                   
        /*  pay_code                                //充值代码        */                                   
        #endregion

        #region 获取数据的属性方法
		  
		private string m_icon; //icon//商品图标
        public string icon { get { return m_icon; } }
			  
		/// <summary>
		/// Kept as an int, so the name column must parse as a number during loading.
		/// </summary>
		private int m_name; //name//商品名称
        public int name { get { return m_name; } }
			  
		private int m_describe; //describe//商品描述
        public int describe { get { return m_describe; } }
			  
		private int m_number; //number//商品数量
        public int number { get { return m_number; } }
			  
		private int m_discount; //discount//折扣
        public int discount { get { return m_discount; } }
			  
		/// <summary>
		/// Both RMB prices stay raw strings and are never parsed, unlike the diamond prices.
		/// </summary>
		private string m_price_RMB; //price_RMB//特价价格RMB
        public string price_RMB { get { return m_price_RMB; } }
			  
		private string m_cost_RMB; //cost_RMB//原价价格RMB
        public string cost_RMB { get { return m_cost_RMB; } }
			  
		private int m_price_diamond; //price_diamond//特价价格钻石
        public int price_diamond { get { return m_price_diamond; } }
			  
		private int m_cost_diamond; //cost_diamond//原价价格钻石
        public int cost_diamond { get { return m_cost_diamond; } }
			  
		private int m_item_id; //item_id//购买道具id
        public int item_id { get { return m_item_id; } }
			  
		private string m_pay_code; //pay_code//充值代码
        public string pay_code { get { return m_pay_code; } }
        #endregion

        #region 加载CSV表格数据
        /// <summary>
        /// The caller supplies the Hashtable that receives every parsed record; this instance only
        /// drives the load and is not stored in the table.
        /// </summary>
        public bool LoadTable(System.Collections.Hashtable all)
        {
            // The method SerializableTable is wrapped in the delegate type of the same name, so
            // the reader can call back into it with rows and the shared table.
            if ( !DataTable.ReaderPList(GetInstanceFile(), new SerializableTable(SerializableTable), all) )
            {
				throw TableException.Create("Load File{0} Fail!!!", GetInstanceFile());
            }

            return true;
        }
        #endregion

        #region 解析CSV表格数据
        public void SerializableTable(System.Collections.ArrayList row, string keyValue, System.Collections.Hashtable all)
        {
            int key;
			if (!string.IsNullOrEmpty(keyValue))
			{
                // A row with any other number of cells is rejected rather than partly read, for
                // example 10 cells against MAX_RECORD 11.
                if ( row.Count == (int)_ID.MAX_RECORD )
				{
					// A non-numeric key throws FormatException from Convert, not a TableException.
					key = System.Convert.ToInt32(keyValue);

					// Each accepted row gets its own fresh instance, whose private fields this
					// method can set directly.
					var content = new Tab_Shop();
			
					#region 转换CSV数据
			        // A cell that is not a string becomes null through as. Convert.ToInt32 turns a
			        // null into 0 in the int columns, while an empty string makes it throw
			        // FormatException.
			        content.m_icon = row[(int)_ID.ID_ICON] as string;
			        content.m_name = System.Convert.ToInt32(row[(int)_ID.ID_NAME] as string);
			        content.m_describe = System.Convert.ToInt32(row[(int)_ID.ID_DESCRIBE] as string);
			        content.m_number = System.Convert.ToInt32(row[(int)_ID.ID_NUMBER] as string);
			        content.m_discount = System.Convert.ToInt32(row[(int)_ID.ID_DISCOUNT] as string);
			        content.m_price_RMB = row[(int)_ID.ID_PRICE_RMB] as string;
			        content.m_cost_RMB = row[(int)_ID.ID_COST_RMB] as string;
			        content.m_price_diamond = System.Convert.ToInt32(row[(int)_ID.ID_PRICE_DIAMOND] as string);
			        content.m_cost_diamond = System.Convert.ToInt32(row[(int)_ID.ID_COST_DIAMOND] as string);
			        content.m_item_id = System.Convert.ToInt32(row[(int)_ID.ID_ITEM_ID] as string);
			        content.m_pay_code = row[(int)_ID.ID_PAY_CODE] as string;
					#endregion

					// Hashtable.Add throws ArgumentException if two rows share the same key.
					all.Add(key, content);
				}
				else
				{
					// Reports the expected count (the enum member MAX_RECORD) and the actual
					// number of cells found.
					throw TableException.Create("Load {0} error as CodeSize:{1} not Equal DataSize:{2}", GetInstanceFile(), _ID.MAX_RECORD, row.Count);
				}
			}
			else
			{
				// A null or empty key is never skipped; it aborts the load.
				throw TableException.Create("Read File{0} as key is Empty Fail!!!", GetInstanceFile());
			}
		}
		#endregion
	}
}
