/*
 * Load errors are reported as an IOException subtype. Create and Format behave identically: they
 * format the message with string.Format and return the exception without throwing it, so callers
 * write throw.
 */
using System.IO;

namespace Framework.Data
{
    public sealed class TableException : IOException
    {
        #region Constructor

        /// <summary>构造函数</summary>
        internal TableException(string message) : base(message)
		{
		}

        /// <summary>格式化消息并创建异常</summary>
        internal static TableException Create(object format, params object[] args)
        {
            // The format argument must be a string, otherwise the cast throws
            // InvalidCastException.
            string message = string.Format((string)format, args);
			
            return new TableException(message);
        }

        /// <summary>格式化消息并创建异常</summary>
        internal static TableException Format(object format, params object[] args)
        {
            string message = string.Format((string)format, args);
			
            return new TableException(message);
        }

        #endregion
    }
	
}
