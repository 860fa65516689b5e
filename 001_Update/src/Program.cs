/*
 * Replaces an application executable and a library with staged copies in the current directory,
 * then relaunches the application. Main requires both staged files, waits for the running
 * application to leave the process list, moves each staged file over its target and starts the new
 * executable. Any exception is printed, and the console waits for Enter so the message stays
 * readable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Update
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string source = "app.new";
                string dest = "拼多多商家辅助工具.exe";
                string source2 = "common.tmp";
                string dest2 = "common.dll";
                // If either staged file is missing, nothing is replaced, so the executable and
                // library are not updated one without the other.
                if (!File.Exists(source) || !File.Exists(source2))
                {
                    return;
                }
                Console.WriteLine("正在升级...\r\n\r\n如果360提示阻止，请点击允许");
                // Waiting first matters, since Windows will not delete an executable whose process
                // is still running.
                WaitForProcessTerminate(dest);
                XCopyFile(source, dest);
                XCopyFile(source2, dest2);
                // The working directory is the updater's own, so the relaunched program resolves
                // relative paths as the updater did.
                StartProcess(dest);
            }
            catch (Exception ex)
            {
                Console.WriteLine("升级失败，请联系客服\r\n" + ex.ToString());
                Console.ReadLine();
            }
        }

        static void StartProcess(string fileName)
        {
            new Process
            {
                StartInfo =
                {
                    FileName = fileName,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    WorkingDirectory = Environment.CurrentDirectory
                }
            }.Start();
        }

        static bool ExistProcess(string processName)
        {
            // 指定进程是否已经运行
            Process[] processes = Process.GetProcesses();
            try
            {
                foreach (Process process in processes)
                {
                    try
                    {
                        // ProcessName carries no extension, which is why the caller strips ".exe";
                        // the comparison is ordinal and case-sensitive.
                        if (process.ProcessName.Equals(processName))
                        {
                            return true;
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // The process ended after the list was taken (the program itself, as it exits).
                    }
                }
                return false;
            }
            finally
            {
                // Each poll releases the handles of the processes it looked at.
                foreach (Process process in processes)
                {
                    process.Dispose();
                }
            }
        }

        static void XCopyFile(string oldFileName, string newFileName)
        {
            // 移动文件
            if (File.Exists(oldFileName))
            {
                // File.Move throws when the target exists, so the old copy is deleted first.
                if (File.Exists(newFileName))
                {
                    File.Delete(newFileName);
                }
                File.Move(oldFileName, newFileName);
            }
        }

        static void WaitForProcessTerminate(string processName)
        {
            // 最多等待10秒
            for (int i = 0; i < 5; i++)
            {
                if (!ExistProcess(Path.GetFileNameWithoutExtension(processName)))
                {
                    break;
                }
                Thread.Sleep(2000);
            }
            Thread.Sleep(1000);
        }
    }

}
