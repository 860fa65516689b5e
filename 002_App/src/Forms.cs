/*
 * The small windows around the main one: the skin base form, the loading window, the important
 * notice and the self-update window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using CommonUtils;

/// <summary>Base of the program's dialogs, in the skin style.</summary>
public class FormBase : CCWin.CCSkinMain
{
}

namespace Plugin.Common.Forms
{
    /// <summary>Shown while the main window loads.</summary>
    public class LoadingForm : FormBase
    {
        public LoadingForm()
        {
            Text = Plugin.PDD.PluginConst.APP_NAME;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(300, 80);
            Controls.Add(new Label { Text = "正在加载，请稍候...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }

    /// <summary>Shows SysUtils.ImportantNotice until the user closes it.</summary>
    public class ImportantNotice : FormBase
    {
        public ImportantNotice()
        {
            Text = "重要公告";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 260);
            Button ok = new Button { Text = "我知道了", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(new TextBox { Text = SysUtils.ImportantNotice, Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical });
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }

    /// <summary>
    /// Shows the update log, downloads the offered files beside the program, then hands over to
    /// Update.exe and ends the program.
    /// </summary>
    public class AutoUpdateForm : FormBase
    {
        readonly List<AppFileInfo> fileList;
        readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };
        readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 24 };

        public AutoUpdateForm(List<AppFileInfo> list, string log)
        {
            fileList = list;
            Text = "软件升级";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 280);
            Controls.Add(new TextBox { Text = log, Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical });
            Controls.Add(lblStatus);
            Controls.Add(progressBar);
            Shown += (sender, e) =>
            {
                try
                {
                    DownloadFiles();
                    StartUpdater();
                }
                catch (Exception ex)
                {
                    AppCommonUtils.ShowErrorMessage("升级失败，请联系客服\r\n" + ex.Message);
                    Close();
                }
            };
        }

        /// <summary>Saves each file's bytes under its dir and file name beside the program.</summary>
        public void DownloadFiles()
        {
            progressBar.Maximum = fileList.Count;
            using (WebClient client = new WebClient())
            {
                for (int i = 0; i < fileList.Count; i++)
                {
                    AppFileInfo file = fileList[i];
                    lblStatus.Text = string.Format("正在下载 {0} ({1}/{2})", file.FileName, i + 1, fileList.Count);
                    Application.DoEvents();
                    string dir = Path.Combine(Application.StartupPath, file.Dir ?? "");
                    Directory.CreateDirectory(dir);
                    string path = Path.Combine(dir, file.FileName);
                    client.DownloadFile(file.FileUrl, path);
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        // Under Mono, Update.exe can start the swapped-in program by name only when it is executable.
                        Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
                    }
                    progressBar.Value = i + 1;
                }
            }
            lblStatus.Text = "下载完成，正在升级...";
        }

        void StartUpdater()
        {
            Process.Start(new ProcessStartInfo(Path.Combine(Application.StartupPath, "Update.exe"))
            {
                UseShellExecute = false,
                WorkingDirectory = Application.StartupPath
            });
            Environment.Exit(0);
        }
    }
}
