/*
 * Extension logging methods for any IDebuggable. Each level reads its own flag from debugSettings:
 * log, warning or error. A message passes only when that flag is set and Unity's logger accepts
 * the LogType. Passing messages go to UnityDebugUtils.SeparateLog. Overloads without a context use
 * the item itself when it is a UnityEngine.Object, and null otherwise. The format variants call
 * string.Format only after the check passes, so a disabled level never builds its string.
 */
using System;
using System.Diagnostics;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Vellatix
{
	public static class DebuggableUtils
	{
		private static bool IsLogEnabled(bool flag, LogType logType)
		{
			// IsLogTypeAllowed also applies the logger's global switch and filter, so a set flag
			// alone does not force output.
			return flag && Debug.unityLogger != null && Debug.unityLogger.IsLogTypeAllowed(logType);
		}
		
		public static void Log(this IDebuggable item, object message)
		{
			// For an IDebuggable that is not a UnityEngine.Object, the cast gives null and the
			// message has no context object.
			Log(item, message, item as UnityEngine.Object);
		}
		
		public static void Log(this IDebuggable item, object message, UnityEngine.Object context)
		{
			InvokeLog(item.debugSettings.log, LogType.Log, message, context);
		}

		public static void LogFormat(this IDebuggable item, string format, params object[] args)
		{
			LogFormat(item, item as UnityEngine.Object, format, args);
		}

		public static void LogFormat(this IDebuggable item, UnityEngine.Object context, string format, params object[] args)
		{
			InvokeLogFormat(item.debugSettings.log, LogType.Log, context, format, args);
		}

		//---

		public static void LogWarning(this IDebuggable item, object message)
		{
			LogWarning(item, message, item as UnityEngine.Object);
		}
		
		public static void LogWarning(this IDebuggable item, object message, UnityEngine.Object context)
		{
			InvokeLog(item.debugSettings.warning, LogType.Warning, message, context);
		}

		public static void LogWarningFormat(this IDebuggable item, string format, params object[] args)
		{
			LogWarningFormat(item, item as UnityEngine.Object, format, args);
		}

		public static void LogWarningFormat(this IDebuggable item, UnityEngine.Object context, string format, params object[] args)
		{
			InvokeLogFormat(item.debugSettings.warning, LogType.Warning, context, format, args);
		}

		//---

		public static void LogError(this IDebuggable item, object message)
		{
			LogError(item, message, item as UnityEngine.Object);
		}
		
		public static void LogError(this IDebuggable item, object message, UnityEngine.Object context)
		{
			InvokeLog(item.debugSettings.error, LogType.Error, message, context);
		}

		public static void LogErrorFormat(this IDebuggable item, string format, params object[] args)
		{
			LogErrorFormat(item, item as UnityEngine.Object, format, args);
		}

		public static void LogErrorFormat(this IDebuggable item, UnityEngine.Object context, string format, params object[] args)
		{
			InvokeLogFormat(item.debugSettings.error, LogType.Error, context, format, args);
		}

		//---

		static void InvokeLog(bool useLog, LogType logType, object message, UnityEngine.Object context)
		{
			// Plain logs, warnings and errors all end up here or in InvokeLogFormat, so the enable
			// check lives in one place.
			if(IsLogEnabled(useLog, logType))
			{
				UnityDebugUtils.SeparateLog(logType, context, message);
			}
		}
		
		static void InvokeLogFormat(bool useLog, LogType logType, UnityEngine.Object context, string format, object[] args)
		{
			if(IsLogEnabled(useLog, logType))
			{
				UnityDebugUtils.SeparateLog(logType, context, string.Format(format, args));
			}
		}
	}
}
