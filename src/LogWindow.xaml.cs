/*
 * Window that shows a download log and lets the user copy it, save it to a .log file, or open a
 * support invite link. The log string given to the constructor is stored once and reused by the
 * copy and save handlers. A constructor flag switches the labels between Russian and English.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.IO;

namespace UnionLoader
{
    public partial class LogWindow: HandyControl.Controls.Window
    {
        private string LOG {get; set;}

        public LogWindow(string log, bool IsRu)
        {
            LOG = log;

            InitializeComponent();

            Hint.Text = IsRu ? "Если у Вас есть проблемы с загрузкой клиента, то обратитесь с файлом лога загрузки в тикетную систему нашего Discord-сервера по ссылке ниже" : "If you have problems downloading the client, please submit the download log file to the ticket system of our Discord server using the link below";
            Copy.Text        = IsRu ? "Скопировать в буфер обмена" : "Copy to clipboard";
            Save.Text        = IsRu ? "Сохранить в файл" : "Save to file";
            DiscordLink.Text = IsRu ? "Открыть тикет в Дискорде" : "Open Discord Ticket";
            TextLog.Text     = LOG;
        }

        private void DiscordLink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tries three ways in turn: the browser registered for htmlfile, then the shell's
            // default handler, and, if both throw, a message box showing the link so the user can
            // copy it.
            try { OpenURL("https://discord.com/invite/example"); } 
            catch {
                try {
                    Process.Start(new ProcessStartInfo("https://discord.com/invite/example") { UseShellExecute = true });
                } catch {
                    System.Windows.Forms.MessageBox.Show("https://discord.com/invite/example");
                }
            }
        }

        private void OpenURL(string url)
        {
            // Takes the text between the first pair of quotes in the htmlfile open command as the
            // browser's path. A missing key or an unquoted command throws, and the caller catches
            // it.
            string browserPath = Registry.ClassesRoot.OpenSubKey("htmlfile\\shell\\open\\command", false).GetValue(null, null).ToString().Split('"')[1];
            new Process { StartInfo = { FileName = browserPath, Arguments = url } }.Start();
        }

        private void Save_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                FileName = "UnionLoader_Log.log",
                Filter = "Log Files|*.log",
                InitialDirectory = Directory.GetCurrentDirectory()
            };

            // Nothing is written if the dialog is cancelled, and WriteAllText overwrites a file
            // that already exists.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                File.WriteAllText(saveFileDialog.FileName, LOG);
            }
        }

        private void Copy_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Clipboard.SetText(LOG);
        }
    }
}
