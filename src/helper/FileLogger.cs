/*
 * Appends timestamped lines to a log file whose path may contain a {Date} token. That token is
 * replaced by the current yyyyMMdd date on each write, so output rolls over daily. Instances come
 * from CreateNew or from the static slot set by CreateStaticInstance. Instance falls back to a
 * logger with an empty path, which writes nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace org.torletix.controls.helper
{
    public class FileLogger
    {
        private static FileLogger _instance;
        private readonly string _fileName;

        private FileLogger(string fileName)
        {
            _fileName = fileName;
        }

        public static FileLogger CreateNew(string fileName)
        {
            return new FileLogger(fileName);
        }

        /// <summary>
        /// The default path is ProductName{Date}.log inside a ProductName folder under the local
        /// application data folder; each call replaces the shared instance.
        /// </summary>
        public static FileLogger CreateStaticInstance()
        {
            _instance = new FileLogger(
                Path.Combine(
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Application.ProductName),
                    Application.ProductName + "{Date}.log")
                    );
            return _instance;
        }

        public static FileLogger CreateStaticInstance(string fileName)
        {
            _instance = new FileLogger(fileName);
            return _instance;
        }

        public static FileLogger Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new FileLogger("");
                return _instance;
            }
        }

        public bool LogStack { get; set; }

        /// <summary>
        /// Synchronized locks on the instance, so concurrent callers can't interleave lines or open
        /// the file twice at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Log(string message)
        {
            // An empty or blank path makes the logger do nothing.
            if (String.IsNullOrWhiteSpace(_fileName)) return;
            
            using (var streamWriter = new StreamWriter(_fileName.Replace("{Date}", DateTime.Now.ToString("yyyyMMdd")), true))
            {
                streamWriter.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + message);
                if (!LogStack) return;

                var stack = new StackTrace();
                // Starts at frame 1 to skip Log itself and stops before frame 10. It writes at
                // most nine caller frames, each as the method name followed by its parameter
                // names.
                for (var i = 1; i < Math.Min(10, stack.FrameCount); i++)
                {
                    var frame = stack.GetFrame(i);
                    var msg = "    " + frame.GetMethod().Name + " (";
                    var parameters = frame.GetMethod().GetParameters()
                        .Aggregate("", (current, paramInfo) => current + (current == "" ? "" : ", ") + paramInfo.Name);
                    msg += parameters;
                    msg += ")";
                    streamWriter.WriteLine(msg);
                }
            }
        }
    }
}
