/*
 * Captures every Unity log message, formats it with a timestamp, type and stack trace, and sorts
 * it into one of five static queues by log type. Init must run first: it creates a persistent
 * GameObject carrying this component, and Unity then calls Start and Update on it. Start sets one
 * file per type under Application.persistentDataPath, deletes files older than a day, and
 * registers HandleLog. Update then drains each queue and appends it to its file every 121 frames,
 * so messages logged before Start are not captured.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using System;
using System.Collections.Generic;

public class OutLog : MonoBehaviour {
	/// <summary>
	/// 日志队列
	/// </summary>
	private static Queue outLog;
	/// <summary>
	/// 错误队列
	/// </summary>
	private static Queue errorLog;
	/// <summary>
	/// 警告队列
	/// </summary>
	private static Queue warningLog;
	/// <summary>
	/// 断言队列
	/// </summary>
	private static Queue assertLog;
	/// <summary>
	/// 异常队列
	/// </summary>
	private static Queue exceptionLog;
	/// <summary>
	/// 日志存储路径
	/// </summary>
	private string errorLogPath;
	private string assertLogPath;
	private string warningLogPath;
	private string logPath;
	private string exceptionLogPath;
	/// <summary>
	/// 最后保存日志的时间
	/// </summary>
	private int lastSaveTime;

	static OutLog()
	{
		// Queue.Synchronized makes each single Enqueue, Dequeue, Count or Clear call take the
		// queue's lock, so callback writes and Update reads never interleave within one call.
		outLog = Queue.Synchronized( new Queue() );
		errorLog = Queue.Synchronized( new Queue() );
		warningLog = Queue.Synchronized( new Queue() );
		assertLog = Queue.Synchronized( new Queue() );
		exceptionLog = Queue.Synchronized( new Queue() );
	}

	/// <summary>
	/// 初始化OutLog
	/// </summary>
	public static void Init(string _OutLogMask)
	{
		GameObject go = new GameObject( "OutLog" );
		OutLog debug = go.AddComponent<OutLog>();
		// DontDestroyOnLoad keeps the logger, its callback and its pending queues alive across
		// scene loads.
		GameObject.DontDestroyOnLoad( debug.gameObject );		
        go.transform.parent = Game.Instance.transform;
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	private void Start()
	{
		this.InitLogFile();
	}

	/// <summary>
	/// Inits the name of the log file.
	/// </summary>
	private void InitLogFile()
	{
		this.logPath = Application.persistentDataPath + "/logOutLog.txt";
		this.warningLogPath = Application.persistentDataPath + "/warningOutLog.txt";
		this.errorLogPath = Application.persistentDataPath + "/errorOutLog.txt";
		this.assertLogPath = Application.persistentDataPath + "/assertOutLog.txt";
		this.exceptionLogPath = Application.persistentDataPath + "/exceptionOutLog.txt";

		// Runs before the callback is registered, so a stale file is removed before anything is
		// written; a file younger than a day is kept and appended to.
		ClearFile( this.logPath );
		ClearFile( this.warningLogPath );
		ClearFile( this.errorLogPath );
		ClearFile( this.assertLogPath );
		ClearFile( this.exceptionLogPath );
		Application.RegisterLogCallback( this.HandleLog );
		Debug.Log("outlog file url:" + Application.persistentDataPath);
	}

	/// <summary>
	/// 将队列中的日志保存到文件
	/// </summary>
	private void SaveFile()
	{
		// The counter rises once per Update call and flushes when it passes 120, so the files are
		// written on every 121st frame, then it restarts at 0.
		if ( ++this.lastSaveTime > 120 )
		{
			this.lastSaveTime = 0;
			this.SaveFile( outLog, this.logPath );
			this.SaveFile( errorLog, this.errorLogPath );
			this.SaveFile( warningLog, this.warningLogPath );
			this.SaveFile( assertLog, this.assertLogPath );
			this.SaveFile( exceptionLog, this.exceptionLogPath );
		}
	}

	/// <summary>
	/// Saves the queued logs periodically.
	/// </summary>
	private void Update()
	{
		this.SaveFile();
	}

	/// <summary>
	/// 接受日志
	/// </summary>
	/// <param name="message">输出的日志</param>
	/// <param name="stacktrace">堆栈</param>
	/// <param name="type">日志类型</param>
	private void HandleLog( string message, string stacktrace, LogType type )
	{
		// An error "x" with stack "s" becomes "[<now>][Error][x][s]" followed by CRLF.
		string strLog = new StringBuilder().Append( "[" ).Append( DateTime.Now.ToString() ).Append( "][" ).Append( type ).Append( "][" ).Append( message ).Append( "][" ).Append( stacktrace ).Append( "]\r\n" ).ToString();
		switch ( type )
		{
			case LogType.Error:
				this.Enqueue( errorLog, strLog );
				break;
			case LogType.Assert:
				this.Enqueue( assertLog, strLog );
				break;
			case LogType.Warning:
				this.Enqueue( warningLog, strLog );
				break;
			case LogType.Log:
				this.Enqueue( outLog, strLog );
				break;
			case LogType.Exception:
				this.Enqueue( exceptionLog, strLog );
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 简单加入队列，最大容量是1000条。
	/// </summary>
	/// <param name="queue"></param>
	/// <param name="content"></param>
	private void Enqueue( Queue queue, string content )
	{
		// The cap clears rather than trims: a queue already holding 1001 entries is emptied, so
		// after this add it holds one.
		if ( queue.Count > 1000 )
		{
			queue.Clear();
		}
		queue.Enqueue( content );
	}

	/// <summary>
	/// 保存队列中的日志到文件
	/// </summary>
	/// <param name="queue"></param>
	/// <param name="file"></param>
	private void SaveFile( Queue queue, string file )
	{
		
		if ( queue.Count <= 0 )
		{
			return;
		}
		string content = string.Empty;
		// Drains the whole queue into one string so the file is opened once per flush;
		// StreamWriter in append mode creates the file if it is missing.
		while ( queue.Count > 0 )
		{
			content += queue.Dequeue() as string;
		}
		using ( StreamWriter sw = new StreamWriter( file, true, Encoding.UTF8 ) )
		{
			sw.Write( content );
		}
	}

	/// <summary>
	/// 删除创建时间超过一天的日志文件。
	/// </summary>
	/// <param name="file"></param>
	private void ClearFile( string file )
	{
		if ( !File.Exists( file ) )
		{
			return;
		}
		FileInfo info = new FileInfo( file );
		TimeSpan span = DateTime.Now - info.CreationTime;
		// Days counts whole days, so a file created 23 hours ago gives 0 and is kept, while one
		// created 25 hours ago is deleted.
		if ( span.Days > 0 )
		{
			File.Delete( file );
		}
	}
}
