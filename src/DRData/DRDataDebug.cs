/*
 * Sends error, warning and exception messages from the data layer either to Unity's Debug console
 * or, when LogToBuffer is set, to DRDebugLogBuffer; errors and warnings sent to the buffer get the
 * current stack trace appended.
 */
using System;
using UnityEngine;

namespace DRData
{
	public class DRDataDebug
	{
		const string _debugFilename = "DataDebug.txt";
		
		const string _datetimeFormat = "yy/MM/dd HH:mm:ss.fff";

		public static bool LogToBuffer { get; set; }

		public static void LogError( object message )
		{
			// DRDataManager.InitializeThreaded sets this flag before it starts the worker-thread
			// phases.
			if ( LogToBuffer )
			{
				DRDebugLogBuffer.LogError ( message.ToString() + "\n" + Environment.StackTrace );
			}
			else
			{
				Debug.LogError (message);
			}
		}
		
		public static void LogWarning( object message )
		{
			if ( LogToBuffer )
			{
				DRDebugLogBuffer.LogWarning( message.ToString() + "\n" + Environment.StackTrace );
			}
			else
			{
				Debug.LogWarning( message );
			}
		}
		
		public static void LogException( Exception exception )
		{
			if ( LogToBuffer )
			{
				// The exception's ToString text already contains that exception's own stack trace.
				DRDebugLogBuffer.LogError( exception.ToString() );
			}
			else
			{
				Debug.LogException( exception );
			}
		}
		
		public static void Log( object message )
		{
		} 
	}
}
