/*
 * Finds, starts and stops the receiver executable whose folder and name come from application
 * settings. A process counts as the receiver only when its name matches and its main module path
 * equals the configured path, ignoring case. A same-named program elsewhere is therefore neither
 * detected nor killed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using TGS.Utility.Path;
using TGS.Utility;
using System.Configuration;

namespace RTDataManager.Connect
{
    public class ServerHelper
    {
        public static readonly string SERVER_PATH = ConfigurationManager.AppSettings["RTReceiveServer"];
        public static readonly string SERVER_NAME = ConfigurationManager.AppSettings["RTServerName"];
        public static string GetServerExePath()
        {
            // The three parts are joined with no separator added, so any separators must already
            // be in the module path and the configured folder.
            return string.Format("{0}{1}{2}.exe", CommonPath.ModulePath(), SERVER_PATH, SERVER_NAME);
        }

        public static bool IsServerRunning()
        {
            Process[] processes = Process.GetProcessesByName(SERVER_NAME);
            if (processes == null)
            {
                return false;
            }

            foreach (Process process in processes)
            {
                // Reading MainModule throws for processes of another bitness or with restricted
                // access; such a process is not this module's receiver.
                try
                {
                    if (string.Compare(process.MainModule.FileName, GetServerExePath(), true) == 0)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public static bool StartServer(string args = "")
        {
            string executablePath = GetServerExePath();

            try
            {
                Process.Start(executablePath, args);
                // The two-second pause gives the new process time to start before callers register
                // a channel and ask it for the server object; true means only that the process was
                // launched.
                Thread.Sleep(2000);
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("启动实时数据服务端失败！", e);
                return false;
            }
        }

        /// <summary>
        /// Kills every matching receiver and returns true even when none was running; an error on
        /// any process ends the loop, logs it and returns false.
        /// </summary>
        public static bool EndServer(string args = "")
        {
            try
            {
                Process[] processes = Process.GetProcessesByName(SERVER_NAME);
                foreach (var process in processes)
                {
                    if (string.Compare(process.MainModule.FileName, GetServerExePath(), StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        process.Kill();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("结束接收程序失败！", e);
                return false;
            }
        }
    }
}
