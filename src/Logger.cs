/*
 * Wraps two named log4net loggers behind static methods: Info messages go to one, and debug,
 * warning, error and fatal output go to the other, so the configuration can route them separately.
 * The static constructor fetches both loggers and configures log4net from the application's XML
 * configuration before any method runs. The formatting overloads call string.Format only when
 * extra arguments are given.
 */
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace CertificateUpdater
{
    #region Logger

    /// <summary>
    /// 日志类
    /// </summary>
    public static class Logger
    {
        //所有者的LOG
        static log4net.ILog m_Log;
        static log4net.ILog m_Info;

        /// <summary>
        /// 构造函数
        /// </summary>
        static Logger()
        {
            // Both loggers are looked up by name; Configure then loads their settings from the
            // application configuration.
            m_Log = log4net.LogManager.GetLogger("CertificateUpdaterLogger");
            m_Info = log4net.LogManager.GetLogger("CertificateUpdaterInfo");
            //取组件配置信息
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="obj"></param>
        public static void Debug(object obj)
        {
            m_Log.Debug(obj);
        }

        public static void Debug(string arg, params object[] args)
        {
            // The check skips the formatting work entirely when debug output is off.
            if (m_Log.IsDebugEnabled)
            {
                // With no arguments the text is logged as is, so literal braces in it never reach
                // string.Format; Debug("a{0}", 5) logs "a5".
                string template = args.Length == 0 ? arg : string.Format(arg, args);
                m_Log.Debug(template);
            }
        }

        public static void DumpMethodStack()
        {
            if (m_Log.IsDebugEnabled)
            {
                StringBuilder sb = new StringBuilder(100);
                StackTrace stackTrace = new StackTrace();
                // Frame 0 is this method, so the loop starts at 1 and writes at most six caller
                // names, newest first; a stack of 4 frames yields 3 names.
                int frameCount = 7;
                if (stackTrace.FrameCount < frameCount) frameCount = stackTrace.FrameCount;
                for (int i = 1; i < frameCount; i++)
                {
                    StackFrame frame = stackTrace.GetFrame(i);
                    MethodBase mb = frame.GetMethod();
                    sb.Append(mb.Name);
                    sb.Append("\n");
                }
                // A StringBuilder cannot bind to the string overload, so this calls Debug(object).
                Debug(sb);
            }
        }

        /// <summary>
        /// 写运行日志
        /// </summary>
        /// <param name="obj"></param>
        public static void Info(object obj)
        {
            // Only this method uses the separate info logger.
            m_Info.Info(obj);
        }

        /// <summary>
        /// 写警告日志
        /// </summary>
        /// <param name="obj"></param>
        public static void Warning(object obj)
        {
            m_Log.Warn(obj);
        }

        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="obj"></param>
        public static void Error(object obj)
        {
            m_Log.Error(obj);
        }

        public static void Error(string arg, params object[] args)
        {
            // Unlike Debug, this formats whether or not error logging is enabled.
            string template = args.Length == 0 ? arg : string.Format(arg, args);
            m_Log.Error(template);
        }

        /// <summary>
        /// 写严重错误日志
        /// </summary>
        /// <param name="obj"></param>
        public static void Fatal(object obj)
        {
            m_Log.Fatal(obj);
        }
    }
    #endregion Logger
}
