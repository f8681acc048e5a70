// Stand-in for the studio's RSG.Base.Logging library, which can't be had here: only the members
// this program calls. Each message is one line to standard error and, once created, the log file.
using System;
using System.IO;
using RSG.Base.Logging.Universal;

namespace RSG.Base.Logging.Universal
{
    /// <summary>
    /// A log written to one file.
    /// </summary>
    public interface IUniversalLog
    {
    } // IUniversalLog
} // RSG.Base.Logging.Universal

namespace RSG.Base.Logging
{
    /// <summary>
    /// The application log.
    /// </summary>
    public static class Log
    {
        #region Member Data
        internal static String Filename;
        #endregion // Member Data

        #region Public Methods
        public static void Log__Exception(Exception ex, String format, params Object[] args)
        {
            Write("Exception", String.Format(format, args) + " " + ex.ToString().Replace(Environment.NewLine, " "));
        }

        public static void Log__Warning(String format, params Object[] args)
        {
            Write("Warning", String.Format(format, args));
        }
        #endregion // Public Methods

        #region Private Methods
        private static void Write(String level, String message)
        {
            String line = String.Format("{0} {1}: {2}", DateTime.Now.ToString("s"), level, message);
            Console.Error.WriteLine(line);
            if (null != Filename)
                File.AppendAllText(Filename, line + Environment.NewLine);
        }
        #endregion // Private Methods
    } // Log

    /// <summary>
    /// Creates the log file that Log writes to.
    /// </summary>
    public static class LogFactory
    {
        #region Private Classes
        private class UniversalLog : IUniversalLog
        {
            public String Filename;
        } // UniversalLog
        #endregion // Private Classes

        #region Public Methods
        public static void Initialize()
        {
            Log.Filename = null;
        }

        public static IUniversalLog CreateUniversalLog(String filename)
        {
            UniversalLog log = new UniversalLog();
            log.Filename = filename;
            return log;
        }

        public static void CreateUniversalLogFile(IUniversalLog log)
        {
            String filename = ((UniversalLog)log).Filename;
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
            File.AppendAllText(filename, String.Empty);
            Log.Filename = filename;
        }
        #endregion // Public Methods
    } // LogFactory
} // RSG.Base.Logging
