// Stand-in for the maker's RenleTro.Logger library: application logging to a file in the program's folder.
using System.Reflection;

namespace RenleTro.Logger
{
    /// <summary>
    /// Levels of a log message, lowest first.
    /// </summary>
    public enum LogLevel { Debug = 0, Function = 1, Warning = 2, Error = 3 }

    /// <summary>
    /// A place log messages are written to.
    /// </summary>
    public interface ILogger
    {
        /// <summary>The lowest level this logger writes.</summary>
        LogLevel Level { get; }

        /// <summary>Writes one message.</summary>
        void Write(LogLevel level, string message);
    }

    /// <summary>
    /// Appends timestamped lines to one log file in the program's folder.
    /// </summary>
    public class FileLogger : ILogger
    {
        private static readonly object sFileLock = new object();

        /// <summary>The log file: the program's name with ".log", beside the program.</summary>
        public static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, (Assembly.GetEntryAssembly()?.GetName().Name ?? "RenleTro") + ".log");

        public FileLogger(LogLevel level)
        {
            Level = level;
        }

        /// <summary>The lowest level this logger writes.</summary>
        public LogLevel Level { get; }

        /// <summary>Appends one timestamped line to the log file.</summary>
        public void Write(LogLevel level, string message)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level.ToString().ToUpperInvariant() + "] " + message + Environment.NewLine;
            lock (sFileLock)
            {
                File.AppendAllText(FilePath, line);
            }
        }
    }

    /// <summary>
    /// The program's loggers: each message goes to every added logger whose level it reaches.
    /// </summary>
    public static class AppLogger
    {
        private static readonly List<ILogger> sLoggers = new List<ILogger>();

        /// <summary>Adds a logger, unless one of the same kind and level is already added.</summary>
        public static void Add(ILogger logger)
        {
            lock (sLoggers)
            {
                if (!sLoggers.Exists(l => Same(l, logger)))
                    sLoggers.Add(logger);
            }
        }

        /// <summary>Removes the loggers of the same kind and level as the one given.</summary>
        public static void Remove(ILogger logger)
        {
            lock (sLoggers)
            {
                sLoggers.RemoveAll(l => Same(l, logger));
            }
        }

        /// <summary>Logs string.Format(format, args) to every logger whose level the message reaches.</summary>
        public static void LogMsg(LogLevel level, string format, params object[] args)
        {
            string text = format;
            try
            {
                if (args != null && args.Length > 0)
                    text = string.Format(format, args);
            }
            catch (FormatException)
            {
                text = format + " " + string.Join(" ", args);
            }
            Write(level, text, false);
        }

        /// <summary>Logs a message to every logger whatever its level.</summary>
        public static void LogMsgUncond(LogLevel level, string message)
        {
            Write(level, message, true);
        }

        private static bool Same(ILogger a, ILogger b) => a.GetType() == b.GetType() && a.Level == b.Level;

        private static void Write(LogLevel level, string text, bool always)
        {
            ILogger[] loggers;
            lock (sLoggers)
            {
                loggers = sLoggers.ToArray();
            }
            foreach (ILogger logger in loggers)
            {
                try
                {
                    if (always || level >= logger.Level)
                        logger.Write(level, text);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("AppLogger: " + ex.Message);
                }
            }
        }
    }
}
