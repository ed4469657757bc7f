/*
 * Keeps a static, in-memory list of log records, capped at 10000, that the whole program shares.
 * Each record is stamped with a running sequence number, the real time since startup, a category
 * and a trimmed stack trace. The public Log and LogFormat overloads drop a message whose category
 * is in the block set and pass the rest to the private Log. That method stores the record, calls
 * every registered listener and evicts the oldest record once the cap is passed. GetLastLogs joins
 * the newest messages into one string, and Save and Load write and read records as one
 * pipe-separated line each.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CrashLog 
{
    /// <summary>
    /// One stored message; lineCount is the number of pieces log splits into on '\n', so a
    /// single-line message counts as 1.
    /// </summary>
    public class LogData
    {
        /// <summary>
        /// Taken from the running counter, which Clear does not reset and eviction does not rewind,
        /// so it is not an index into the list.
        /// </summary>
        public int line;
        public float time;
        public string category = string.Empty;
        public string log = string.Empty;
        public string stackTrace = string.Empty;
        public int lineCount;
    }

    private static List<LogData> _logs = new List<LogData>();
    /// <summary>
    /// Listeners called in registration order with each record as it is stored.
    /// </summary>
    private static List<Action<LogData>> _addLogActions = new List<Action<LogData>>();
    /// <summary>
    /// Categories whose messages are dropped before any record is built; adding the empty
    /// AllLogCategory blocks only the uncategorised Log(string) overload, not every category.
    /// </summary>
    private static HashSet<string> _blockCategory = new HashSet<string>();
    public const string AllLogCategory = "";

    private static int _maxSaveLogCount = 10000;
    private static int _lineCount = 0;

    /// <summary>
    /// An action already in the list is ignored, so a listener added twice is still called once per
    /// record.
    /// </summary>
    public static void AddLogAction(Action<LogData> action)
    {
        if (_addLogActions.Contains(action) == false)
        {
            _addLogActions.Add(action);
        }
    }

    public static void AddBlockCategory(string category)
    {
        _blockCategory.Add(category);
    }

    /// <summary>
    /// The category is the enum member's name from ToString, so same-named members of different
    /// enum types share one block entry and one category.
    /// </summary>
    public static void Log(Enum enumType, string log)
    {
        string category = enumType.ToString();
        if (_blockCategory.Contains(category))
        {
            return;
        }
        Log(category, log, GetStackTrace(UnityEngine.StackTraceUtility.ExtractStackTrace()));
    }

    public static void Log(string log)
    {
        if (_blockCategory.Contains(AllLogCategory))
        {
            return;
        }
        Log(AllLogCategory, log, GetStackTrace(UnityEngine.StackTraceUtility.ExtractStackTrace()));
    }

    public static void Log(string category, string log)
    {
        if (_blockCategory.Contains(category))
        {
            return;
        }
        Log(category, log, GetStackTrace(UnityEngine.StackTraceUtility.ExtractStackTrace()));
    }

    public static void LogFormat(Enum enumType, string InFormatString, params object[] args)
    {
        string category = enumType.ToString();
        if (_blockCategory.Contains(category))
        {
            return;
        }
        // string.Format runs only after the block check, so blocked messages are never formatted.
        Log(category, string.Format(InFormatString, args), GetStackTrace(UnityEngine.StackTraceUtility.ExtractStackTrace()));
    }

    public static void LogFormat(Enum enumType, string InFormatString, object arg)
    {
        string category = enumType.ToString();
        if (_blockCategory.Contains(category))
        {
            return;
        }
        Log(category, string.Format(InFormatString, arg), GetStackTrace(UnityEngine.StackTraceUtility.ExtractStackTrace()));
    }

    /// <summary>
    /// Returns the live list, not a copy, so later logging, eviction or Clear change what the
    /// caller holds.
    /// </summary>
    public static List<LogData> GetLogs()
    {
        return _logs;
    }

    public static int GetLogCount()
    {
        return _logs.Count;
    }

    public static void Clear()
    {
        _logs.Clear();
    }

    /// <summary>
    /// Concatenates the text of up to count newest records, newest first, each followed by
    /// linebreak; with records A, B, C and count 2 the result is C, linebreak, B, linebreak. A
    /// count above the list size stops at index 0, and zero or a negative count gives an empty
    /// string.
    /// </summary>
    public static string GetLastLogs(int count, string linebreak)
    {

        if (_logs.Count == 0)
        { 
            return string.Empty;
        }


        string result = string.Empty;
        for (int i = 0; i < count; ++i)
        {
            int index = _logs.Count - i - 1;
            if (0 > index)
            {
                break;
            }

            result += _logs[index].log;
            result += linebreak;
        }
        return result;
    }

    /// <summary>
    /// Each record becomes category|time|log|stackTrace on one line, with newlines turned into
    /// "-&gt;"; the line and lineCount fields are not written.
    /// </summary>
    public static void Save(System.IO.StreamWriter writer)
    {
        const string lineBreak = "->";
        for ( var i = 0; i < _logs.Count; ++i )
        {
            string logStr = _logs[i].log.Replace("\n", lineBreak );
            string stackTraceStr = _logs[i].stackTrace.Replace("\n", lineBreak );
            string val = _logs[i].category + "|" + _logs[i].time.ToString() + "|" + logStr + "|" +  stackTraceStr;
            writer.WriteLine( val );
        }
    }


    /// <summary>
    /// Parses lines in Save's format into a new list and leaves the static list untouched; lines
    /// with fewer than three fields are skipped, and the line field stays 0.
    /// </summary>
    public static List<LogData> Load(System.IO.StreamReader reader)
    {
        List<LogData> logs = new List<LogData>();
        while (true)
        {
            if ( reader.EndOfStream )
            {
                break;
            }

            var line = reader.ReadLine();
            if ( line == null )
            {
                break;
            }

            string[] vals = line.Split('|');
            if ( vals.Length <= 2)
            {
                continue;
            }

            const string lineBreak = "->";
            string category = vals[0];
            string times = vals[1];
            // "->" becomes a newline again, so a message that itself contained "->" comes back
            // with a newline in its place.
            string log = vals[2].Replace( lineBreak, "\n");
            string stackTrace = vals[3].Replace(lineBreak, "\n");
            // Parsed with the current culture, matching the culture-dependent time.ToString in
            // Save.
            float time = float.Parse(times);
            LogData log_data = new LogData();
            log_data.category = category;
            log_data.time = time;
            log_data.log = log;
            log_data.stackTrace = stackTrace;
            log_data.lineCount = GetLineCount(log);
            logs.Add(log_data);
        }
        return logs;
    }

    /// <summary>
    /// Listeners run after the record is added but before eviction, so during a callback the list
    /// can hold one record more than the cap.
    /// </summary>
    private static void Log(string category, string log, string stackTrace)
    {
        LogData log_data = new LogData();
        log_data.line = _lineCount;
        log_data.time = UnityEngine.Time.realtimeSinceStartup;
        log_data.category = category;
        log_data.log = log;
        log_data.stackTrace = stackTrace;
        log_data.lineCount = GetLineCount(log); 

        _logs.Add(log_data);
        _lineCount++;

        for (int i = 0; i < _addLogActions.Count; ++i)
        {
            _addLogActions[i].Invoke(log_data);
        }

        // Removing a single record is enough because each call adds exactly one.
        if ( _logs.Count > _maxSaveLogCount )
        {
            _logs.RemoveAt(0);
        }
        
    }

    /// <summary>
    /// Keeps pieces 1 through the second-to-last of the '\n' split and skips empty ones; piece 0
    /// and the last piece are always dropped. For "a\nb\nc\n" the pieces are a, b, c and an empty
    /// one, and the result is "b\nc\n".
    /// </summary>
    private static string GetStackTrace(string stackTrace)
    {
        string[] stackTraces = stackTrace.Split('\n');
        string resultStr = string.Empty;
        for (int i = 1; i < stackTraces.Length; ++i)
        {
            if ((stackTraces.Length - 1) != i && 0 < stackTraces[i].Length)
            {
                resultStr += (stackTraces[i] + "\n");
            }
        }
        return resultStr;
    }

    /// <summary>
    /// "a\nb" gives 2, a trailing newline adds one more, and an empty string gives 1.
    /// </summary>
    private static int GetLineCount(string str)
    {
        var lines = str.Split('\n');
        return lines.Length;
    }
}
