/*
 * Logging helpers that write long messages in chunks of at most MaxLogSize (1024) characters and
 * build their own stack traces. When the LogType's stack trace mode is not None, SeparateLog
 * appends its own trace to the message. It then turns the engine's trace off for that type while
 * it writes the chunks, and restores the mode afterwards. StackTraceToString writes each frame as
 * Namespace.Type:Method(ParamTypes), plus file and line when these are known. ElapsedSeconds and
 * ElapsedMilliseconds measure real time since an earlier realtimeSinceStartup sample.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Reflection;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Vellatix
{
	public static class UnityDebugUtils
	{
		public static int	MaxLogSize => 1024;

		/// <summary>
		/// For example, from = 2.5 and realtimeSinceStartup = 4.0 give 1.5 seconds, which is 1500
		/// milliseconds.
		/// </summary>
		public static float ElapsedSeconds(float from) =>
			(Time.realtimeSinceStartup - from);

		public static float ElapsedMilliseconds(float from) =>
			(ElapsedSeconds(from) * 1000);

        private static string StackTraceToString(StackTrace stackTrace, bool startWithNewLine)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                StackFrame frame = stackTrace.GetFrame(i);
                // Every frame after the first starts on a new line. With startWithNewLine the
                // first frame does too, so an appended trace begins below the message.
                if (i > 0 || startWithNewLine)
                {
                    sb.Append("\n");
                }

                MethodBase method = frame.GetMethod();
                // A frame without method information prints "Unknown method" and skips the
                // parameter and file parts.
                if (method == null)
                {
                    sb.Append("Unknown method");
                    continue;
                }

                ParameterInfo[] parameters = method.GetParameters();
                // Types in the global namespace print "global", so a frame reads like
                // "global.MyType:Run(Int32)".
                sb.Append(method.DeclaringType.Namespace ?? "global");
                sb.Append(".");
                sb.Append(method.DeclaringType.Name);
                sb.Append(":");
                sb.Append(method.Name);
                sb.Append("(");
                for (int j = 0; j < parameters.Length; j++)
                {
                    ParameterInfo parameter = parameters[j];
                    if (j > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(parameter.ParameterType.Name);
                }
                sb.Append(")");

                String fileName;
                // Any exception from GetFileName counts as no file name, so the frame is printed
                // without its location.
                try
                {
                    fileName = frame.GetFileName();
                }
                catch
                {
                    fileName = null;
                }
                if (!String.IsNullOrEmpty(fileName))
                {
                    sb.Append(" at (");
                    sb.Append(fileName);
                    sb.Append(":");
                    sb.Append(frame.GetFileLineNumber());
                    sb.Append(")");
                }
            }

            return sb.ToString();
        }

        public static PrintUtils.PrintQuery ToPrintQuery(this StackTrace stackTrace)
        {
            // Stores a delegate only, so the trace is turned into text only if that delegate is
            // invoked.
            return new PrintUtils.PrintQuery(() => StackTraceToString(stackTrace, false));
        }

		public static void SeparateLog(LogType logType, object message)
		{
			SeparateLog(logType, null, message);
		}

		public static void SeparateLog(LogType logType, UnityEngine.Object context, object message)
		{
			SeparateLogInternal(logType, context, message);
		}

        private static void SeparateLogInternal(LogType logType, UnityEngine.Object context, object message)
        {
            ILogger logger = Debug.unityLogger;
            if (logger == null)
            {
                return;
            }

            int maxSize = MaxLogSize;
            if (maxSize <= 0)
            {
                logger.Log(logType, message, context);
                return;
            }

            StackTraceLogType stackTraceLogType = Application.GetStackTraceLogType(logType);
            // A null message is logged as the text "null" and not skipped.
            String messageString = message == null ? "null" : message.ToString();
            if (stackTraceLogType != StackTraceLogType.None)
            {
                // Skipping two frames drops SeparateLogInternal and the three-argument
                // SeparateLog, so the trace starts at whoever called SeparateLog.
                StackTrace stackTrace = new StackTrace(2, true);
                messageString += StackTraceToString(stackTrace, true);
                // disable logging of the stack trace, so that the engine doesn't add its own stack trace
                Application.SetStackTraceLogType(logType, StackTraceLogType.None);
            }

            // For example, a 2500-character message is logged as parts of 1024, 1024 and 452
            // characters. An empty message logs nothing. Each part is sent with the same context.
            for (int pos = 0; pos < messageString.Length; pos += maxSize)
            {
                int length = Mathf.Min(maxSize, messageString.Length - pos);
                string messagePart = messageString.Substring(pos, length);
                logger.Log(logType, messagePart, context);
            }

            // restore stack trace logging behavior
            Application.SetStackTraceLogType(logType, stackTraceLogType);
        }
	}
}
