// Stand-in for UnityEngine.Debug and LogType: messages are printed with their level and raised through
// Application.logMessageReceived; DrawLine/DrawRay draw nothing (there is no rendering).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert (1), which is absent here.
    /// </summary>
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        [ThreadStatic] static bool inHandler;

        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void Log(object message, Object context) => Write(LogType.Log, message, context);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception is System.Reflection.TargetInvocationException t && t.InnerException != null) exception = t.InnerException;
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", context);
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static void Write(LogType type, object message, Object context)
        {
            // Plain Log messages get an empty stack trace here, while Unity by default also passes
            // a script stack trace for them to logMessageReceived.
            string trace = type == LogType.Log ? "" : new System.Diagnostics.StackTrace(2, false).ToString();
            Emit(type, message == null ? "Null" : message.ToString(), trace, context);
        }

        static void Emit(LogType type, string condition, string stackTrace, Object context)
        {
            string from = context is object && !context.destroyed ? " [" + context.name + "]" : "";
            Console.WriteLine("[" + type + "] " + condition + from + (type == LogType.Exception ? "\n" + stackTrace : ""));
            if (inHandler) return;
            inHandler = true;
            try { Application.RaiseLog(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("[Exception] in a logMessageReceived handler: " + e); }
            finally { inHandler = false; }
        }
    }
}
