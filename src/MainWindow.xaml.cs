/*
 * Checks a configured server for a list of directories, a list of files with write times and MD5
 * hashes, and a minimum version, then brings a user-chosen folder in line with those lists. Start
 * resets the UI and runs TryToConnect on a worker thread. ConnectionComplete then runs back on the
 * dispatcher and enables folder selection only when the server answered and the version is high
 * enough. StartLoadBtn_Click runs LoadProcess on a worker, which recreates missing directories,
 * queues missing or differing files, downloads each with up to three attempts and stamps the
 * server's write time on it. Worker code reaches controls and the log only through
 * Dispatcher.BeginInvoke, and the Loading, ConnChecking and Connected flags gate re-entry, the
 * close prompt and the start button.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Window = HandyControl.Controls.Window;
using MessageBox = System.Windows.MessageBox;
using System.Text;
using System.Threading;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace UnionLoader
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Compared with the server's Ver in TryToConnect and shown in the title badge. For
        /// example, 717 / 1000f gives 0.717, shown as " v 0.717 ".
        /// </summary>
        private readonly int Version = 717;
        /// <summary>
        /// Both the API call and the file URLs append relative paths directly to this value, so it
        /// must end with a slash.
        /// </summary>
        private readonly string api_address = Properties.Settings.Default.ApiAddress;

        /// <summary>
        /// Filled by TryToConnect from the server response and replaced on every check.
        /// </summary>
        List<string> Directories = new List<string>();
        /// <summary>
        /// Server file entries holding a relative path, a write time and an MD5 hash; read by
        /// LoadProcess.
        /// </summary>
        List<UFileInfo> FileHashes = new List<UFileInfo>();
        /// <summary>
        /// The subset of FileHashes that LoadProcess decides to download; rebuilt at the start of
        /// every load.
        /// </summary>
        List<UFileInfo> FileToDownload = new List<UFileInfo>();
        /// <summary>
        /// Holds "RUS" or "ENG". Every text switch tests only for "RUS", so any other value yields
        /// English.
        /// </summary>
        string Lang = "";
        /// <summary>
        /// Whole session log as one string, shown by ShowLog_Click. Worker code appends through
        /// WriteLogThread so that writes happen on the UI thread.
        /// </summary>
        private string Log { get; set; }


        public MainWindow()
        {
            WriteLog("Start program");

            // The setting is empty until SetLang first saves it, which triggers the culture
            // fallback below.
            Lang = Properties.Settings.Default["Lang"].ToString();
            WriteLog($"Loaded language is \"{Lang}\"");

            if (string.IsNullOrEmpty(Lang))
            {
                // Only this exact culture name selects Russian; every other culture gets English.
                Lang = System.Globalization.CultureInfo.CurrentCulture.EnglishName == "Russian (Russia)" ? "RUS" : "ENG";
                WriteLog($"Language setted from system settings \"{Lang}\"");
            }

            HandyControl.Themes.ThemeManager.Current.AccentColor = new SolidColorBrush() 
                { Color = (Color)ColorConverter.ConvertFromString("#FF9000F3")};
            HandyControl.Themes.ThemeManager.Current.ApplicationTheme = HandyControl.Themes.ApplicationTheme.Dark;

            // Copied once from the window-wide source. LoadProcess polls it, and
            // MainWindow_Closing cancels the source.
            token = cancelTokenSource.Token;
            InitializeComponent();
            LogoImg.Source = Utils.LoadBitmapFromResource("Resources/Logo.png");
            App.Current.MainWindow.Closing += MainWindow_Closing;
            // ToString follows the current culture and can give "0,717"; the Replace turns that
            // into "0.717".
            VersionLabel.Status = " v " + (Version / 1000f).ToString().Replace(",",".") + " ";

            // SetLang runs before Start so button texts are set first. It also saves Lang, so a
            // culture-derived choice persists for the next launch.
            SetLang();
            Start();
        }

        /// <summary>
        /// Picks which message block ShowMessage fills. Error also ends a running load.
        /// </summary>
        enum MessageState
        {
            Inform,
            Error,
            Success
        }

        /// <summary>
        /// These properties are evaluated on every read, so messages shown after ChangeLang use the
        /// new language. The {0} and {1} placeholders are filled by string.Format in LoadProcess.
        /// </summary>
        string InitStr => Lang == "RUS" ? "Подключение к серверу. Пожалуйста, подождите..." : "Connect to the server. Please wait...";
        string ChooseFolderStr => Lang == "RUS" ? "Выберите папку для обновления/загрузки игры" : "Select the folder to update/download the game";
        string ConnErrorStr => Lang == "RUS" ? "Ошибка подключения к серверу загрузки. Пожалуйста, попробуйте позднее" : "Error connecting to the download server. Please try again later.";
        string CheckInPrStr => Lang == "RUS" ? "Выполняется проверка файлов на диске..." : "Checking files on disk...";
        string CheckFileErrorStr => Lang == "RUS" ? "Ошибка проверки файлов. {0}" : "File verification error. {0}";
        string FileLoadingStr => Lang == "RUS" ? "Загрузка файла {0}" : "Downloading file {0}";
        string FileLoadErrorStr => Lang == "RUS" ? "Ошибка загрузки файла {0} {1}" : "Error loading file {0} {1}";
        string OnCloseStr => Lang == "RUS" ? "Загрузка ещё не завершена. Вы уверены что хотите выйти?" : "The download is not complete yet. Are you sure you want to exit?";
        string SuccStr => Lang == "RUS" ? "Загрузка/обновление клиента успешно завершено" : "Client download/update completed successfully";

        /// <summary>
        /// Not synchronized, so call it only on the UI thread. The timestamp is UTC shifted by a
        /// fixed number of hours.
        /// </summary>
        private void WriteLog(string msg)
        {
            Log += $"{DateTime.UtcNow.AddHours(3):[dd.MM.yy HH:mm:ss]} {msg} {Environment.NewLine}";
        }


        /// <summary>
        /// True only when the last check returned Ok. DownloadFolder uses it to enable the start
        /// button.
        /// </summary>
        bool Connected = false;
        /// <summary>
        /// Set while a server check is in flight, so Start ignores repeated calls.
        /// </summary>
        bool ConnChecking = false;
        /// <summary>
        /// Set by StartLoadBtn_Click and cleared by LoadingComplete or by an Error message. It
        /// decides whether closing asks for confirmation.
        /// </summary>
        bool Loading = false;

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no download running, the window closes without a prompt.
            if (!Loading)
                return;

            var dr = MessageBox.Show(OnCloseStr, Lang == "RUS" ? "Внимание": "Warning", 
                MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

            if (dr != MessageBoxResult.Yes)
            {
                // Cancelling the event keeps the window open and the download running.
                e.Cancel = true;
                return;
            }

            // LoadProcess checks the token only before each file, so a download already in
            // progress is not interrupted by this.
            cancelTokenSource.Cancel();
        }

        private void Start()
        {
            // Stops ChangeLang or Retry from starting a second check during a check or a download.
            if (Loading || ConnChecking)
                return;

            SuccLoadedBlock.Visibility = Visibility.Collapsed;
            UnreachebleBlock.Visibility = Visibility.Collapsed;
            FolderSelectBlock.Visibility = Visibility.Collapsed;
            ErrorBlock.Visibility = Visibility.Collapsed;
            InformBlock.Visibility = Visibility.Collapsed;
            SuccessBlock.Visibility = Visibility.Collapsed;

            // The restored folder goes through the DownloadFolder setter, which at this point
            // still sees Connected from the previous check.
            if (Properties.Settings.Default["LastPath"].ToString() != "")
            {
                DownloadFolder = Properties.Settings.Default["LastPath"].ToString();
            }
            ShowMessage(InitStr);
            ProcessingIdle.Visibility = Visibility.Visible;

            ConnChecking = true;
            WriteLog("Checking connection to the server");
            // Runs off the UI thread. TryToConnect catches its own exceptions, so a result always
            // reaches ConnectionComplete.
            Task.Run(() => 
                CheckConnection(Version));
        }

        private async Task CheckConnection(int ver)
        {
            // Marshals the result onto the dispatcher because ConnectionComplete changes controls.
            var result = await TryToConnect(ver);
            await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() => ConnectionComplete(result)));
        }

        /// <summary>
        /// Awaiting the dispatcher operation waits until the entry is appended, which keeps worker
        /// log lines in order.
        /// </summary>
        private async Task WriteLogThread(string msg)
        {
            await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() => WriteLog(msg)));
        }

        enum TryConnectResult
        {
            Ok,
            NeedUpdate,
            Unreacheble
        }

        private void ConnectionComplete(TryConnectResult result)
        {
            // Each result shows its own panel. NeedUpdate clears the message and shows the updater
            // instead of folder selection.
            ConnChecking = false;
            Connected = result == TryConnectResult.Ok;

            if (result == TryConnectResult.Ok)
            {
                WriteLog("Server OK");
                ShowMessage(ChooseFolderStr);
            }

            if (result == TryConnectResult.Unreacheble)
            {
                WriteLog("Server unreachable");
                ShowMessage(ConnErrorStr, MessageState.Error);
                UnreachebleBlock.Visibility = Visibility.Visible;
            }

            if (result == TryConnectResult.NeedUpdate)
            {
                WriteLog("Need update");
                ShowMessage("");
                Updater.Visibility = Visibility.Visible;
            }

            // Assigning the property to itself re-runs its setter, so StartLoadBtn.IsEnabled
            // reflects the new Connected value.
            DownloadFolder = DownloadFolder;
            FolderSelectBlock.Visibility = Connected ? Visibility.Visible : Visibility.Collapsed;
            ProcessingIdle.Visibility = Visibility.Collapsed;
        }

        private async Task<TryConnectResult> TryToConnect(int ver)
        {
            // Defaults to Unreacheble, so any exception or empty response reports the server as
            // unreachable.
            var r = TryConnectResult.Unreacheble;
            try
            {
                // Cleared first so that a failed request leaves no entries from an earlier check.
                Directories.Clear();
                FileHashes.Clear();

                using (WebClient wb = new WebClient())
                {
                    NameValueCollection data = new NameValueCollection();
                    data["key"] = "<API_KEY>";
                    await WriteLogThread("Trying to connect to the server");
                    // Posts the form as a URL-encoded body; the reply is raw bytes, decoded as
                    // UTF-8 below.
                    var response = await wb.UploadValuesTaskAsync(api_address + "api/GetData", "POST", data);
                    await WriteLogThread("Responce received from the server");

                    string responseInString = Encoding.UTF8.GetString(response);
                    
                    ApiResult result = null;
                    // A deserialization error is logged and handled the same way as a response
                    // that deserializes to null.
                    try { result = JsonConvert.DeserializeObject<ApiResult>(responseInString); }
                    catch (Exception ex) 
                    { await WriteLogThread($"[ERROR] Error in deserializated method. Error: {ex.Message}"); }

                    if (result == null)
                    {
                        await WriteLogThread("Result is null");
                        r = TryConnectResult.Unreacheble;
                    }
                    else
                    {
                        // The lists are replaced even when the result is NeedUpdate.
                        Directories = result.Dirs;
                        FileHashes = result.Files;

                        // For example, a local 717 against a server 717 gives Ok, and against 720
                        // gives NeedUpdate.
                        if (ver >= result.Ver)
                        {
                            r = TryConnectResult.Ok;
                            await WriteLogThread($"Version ok");
                        }
                        else
                        {
                            r = TryConnectResult.NeedUpdate;
                            await WriteLogThread($"Version not ok ({ver}/{result.Ver})");
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                await WriteLogThread($"[ERROR] Error in check server method. Error: {ex.Message}");
                r = TryConnectResult.Unreacheble;
            }
            return r;
        }

        private void SelectFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog _FolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            _FolderBrowserDialog.ShowNewFolderButton = true;

            // On cancel, the folder and the settings stay unchanged.
            if (_FolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                DirectoryPath.Text  = _FolderBrowserDialog.SelectedPath;
                DownloadFolder = _FolderBrowserDialog.SelectedPath;
                Properties.Settings.Default["LastPath"] = _FolderBrowserDialog.SelectedPath;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Backed by the text box, so the setting and the start button follow whatever value is
        /// assigned here. Reading it requires the UI thread.
        /// </summary>
        string DownloadFolder { 
            get
            {
                return DirectoryPath.Text;
            }
            set
            {
                DirectoryPath.Text = value;

                // Saves only when the value changed, which avoids rewriting settings on every
                // assignment.
                if (Properties.Settings.Default["LastPath"].ToString() != value)
                {
                    Properties.Settings.Default["LastPath"] = value;
                    Properties.Settings.Default.Save();
                }

                // Start is enabled only for a non-empty folder after a successful check.
                StartLoadBtn.IsEnabled = !string.IsNullOrEmpty(value) && Connected;
            }
        }

        /// <summary>
        /// Hides all three blocks first so only one message is visible at a time. An empty string
        /// just clears them.
        /// </summary>
        private void ShowMessage(string stateMsg, MessageState state = MessageState.Inform)
        {
            ErrorBlock.Visibility = Visibility.Collapsed;
            InformBlock.Visibility = Visibility.Collapsed;
            SuccessBlock.Visibility = Visibility.Collapsed;
            if (stateMsg == "")
                return;

            switch (state)
            {
                case MessageState.Inform:
                    InformMsg.Text = stateMsg;
                    InformBlock.Visibility = Visibility.Visible;
                    break;
                case MessageState.Error:
                    ErrorMsg.Text = stateMsg;
                    ErrorBlock.Visibility = Visibility.Visible;
                    // An error message is also how a failed load ends: it clears Loading and shows
                    // the retry block.
                    Loading = false;
                    UnreachebleBlock.Visibility = Visibility.Visible;
                    break;
                case MessageState.Success:
                    SuccessMsg.Text = stateMsg;
                    SuccessBlock.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Created once per window, so after a confirmed exit it stays cancelled.
        /// </summary>
        CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        CancellationToken token;

        private void StartLoadBtn_Click(object sender, RoutedEventArgs e)
        {
            // Captured on the UI thread because the worker cannot read the text box.
            string path = DownloadFolder;
            Loading = true;
            // The token passed here only prevents the task from starting if it is already
            // cancelled.
            Task.Run(() => 
                LoadProcess(path), token);

            // Hides folder selection so the user cannot start a second load.
            FolderSelectBlock.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The parameter shadows the DownloadFolder property, so every path below uses the captured
        /// string rather than the text box.
        /// </summary>
        private async Task LoadProcess(string DownloadFolder)
        {
            FileToDownload.Clear();

            string ErrorStr = string.Empty;

            try
            {
                await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() => ShowMessage(CheckInPrStr)));

                await WriteLogThread("> Begin directorices checking");

                // Recreates every listed directory that is missing; CreateDirectory also creates
                // missing parent directories.
                foreach (string dir in Directories)
                {
                    // Throws for entries that resolve outside the folder. The catch below then
                    // stops the load with an error.
                    string path = GetPathInFolder(DownloadFolder, dir);
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                        await WriteLogThread($">> Directory {dir} restored");
                    }
                }

                await WriteLogThread("> Directories checking complete");

                await WriteLogThread("> Begin file cheking");

                int i = 0;
                foreach (var file in FileHashes)
                {
                    i++;

                    // Awaiting the operation lets the closure read i before the next increment, so
                    // the counter shows the right number.
                    await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() => SetMainCounter(i, FileHashes.Count)));
                    var path = GetPathInFolder(DownloadFolder, file.FP);
                    // Missing files are queued. Files whose write time differs are queued without
                    // hashing. Only files whose time matches are hashed, so a changed file that
                    // kept its time is still caught by MD5.
                    if (File.Exists(path))
                    {
                        var LWTime = new FileInfo(path).LastWriteTimeUtc;
                        // DateTime equality compares ticks only; the Kind is ignored.
                        if (LWTime != file.LMD)
                        {
                            FileToDownload.Add(file);
                            await WriteLogThread($">> LastWriteTimeUtc for file {file.FP} don't match ({LWTime}/{file.LMD}). Need redownload");
                        }
                        else
                        {
                            var MD5 = Utils.GetMD5Checksum(path);
                            // An ordinal string comparison, so the hash format from Utils must
                            // match the server's exactly, including letter case.
                            if (file.MD5 != MD5)
                            {
                                FileToDownload.Add(file);
                                await WriteLogThread($">> MD5 checksum for file {file.FP} don't match ({MD5}/{file.MD5}). Need redownload");
                            }
                        }
                    }
                    else
                    {
                        FileToDownload.Add(file);
                        await WriteLogThread($">> File {file.FP} not exists. Need download");
                    }
                }

                await WriteLogThread("> File cheking complete");
            }
            catch (Exception ex)
            {
                // Any failure in the check phase stops the load before any download starts.
                await WriteLogThread($"[ERROR] Error while checking files and directories. Error: {ex.Message}");

                await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() => ShowMessage(string.Format(CheckFileErrorStr, ex.Message), MessageState.Error)));
                return;
            }

            await WriteLogThread($"Need {FileToDownload.Count} files to download");
            await WriteLogThread("Begin downloading");

            int k = 0;
            foreach (var file in FileToDownload)
            {
                k++;

                await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() => SetMainCounter(k, FileToDownload.Count)));

                await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() => ShowMessage(string.Format(FileLoadingStr, file.FP))));

                // Built from the same relative path as the local file, joined directly to the
                // address.
                Uri URL = new Uri(api_address + "UnionFiles/" + file.FP);

                // Checked before each file, so cancelling stops the loop at the next file
                // boundary.
                if (token.IsCancellationRequested)
                {
                    await WriteLogThread($"> Downloading cancelled");
                    return;
                }

                try
                {
                    // Computed once and used by all three attempts and by the write-time stamp.
                    var path = GetPathInFolder(DownloadFolder, file.FP);
                    try
                    {
                        // Each attempt uses a new client, which reports progress to the per-file
                        // bar.
                        using (WebClient wc = new WebClient())
                        {
                            wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                            await wc.DownloadFileTaskAsync(URL, path);
                        }
                    }
                    catch (Exception ex1)
                    {
                        // ErrorStr is declared once per load, so messages from earlier files that
                        // recovered on a retry also appear in the log when a later file fails.
                        ErrorStr += $"First try Error: {ex1.Message}{Environment.NewLine}";
                        try
                        {
                            using (WebClient wc = new WebClient())
                            {
                                wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                                await wc.DownloadFileTaskAsync(URL, path);
                            }
                        }
                        catch (Exception ex2)
                        {
                            ErrorStr += $"Second try Error: {ex2.Message}{Environment.NewLine}";
                            try
                            {
                                using (WebClient wc = new WebClient())
                                {
                                    wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                                    await wc.DownloadFileTaskAsync(URL, path);
                                }
                            }
                            catch (Exception ex3)
                            {
                                // A third failure reaches the outer catch, which logs all attempts
                                // and stops the load.
                                throw ex3;
                            }
                        }
                    }

                    // Stamping the server's time lets the next check pass the time test and fall
                    // through to the MD5 comparison.
                    if (File.Exists(path))
                        File.SetLastWriteTimeUtc(path, file.LMD);
                }
                catch (Exception ex)
                {
                    await WriteLogThread($"[ERROR] File downloading error.{Environment.NewLine}" +
                        $"   URL: {URL}{Environment.NewLine}" +
                        $"   Error: {ex.Message}{Environment.NewLine}" +
                        $"   {ErrorStr}");

                    await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() => ShowMessage(string.Format(FileLoadErrorStr, file.FP, ex.Message), MessageState.Error)));
                    // Returning here leaves the remaining queued files undownloaded.
                    return;
                }
            }

            // Reached only when every queued file has downloaded. An empty queue goes straight to
            // success.
            await App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background,
                new Action(() => LoadingComplete()));
        }

        /// <summary>
        /// Joins by plain concatenation, so relative paths need a leading separator. For example,
        /// "C:\Game" + "\data\a.pak" gives "C:\Game\data\a.pak", which passes. "C:\Game" +
        /// "data\a.pak" gives "C:\Gamedata\a.pak", and "\..\x" resolves to "C:\x"; both are
        /// rejected. An empty folder falls back to the current directory. The prefix test ignores
        /// case.
        /// </summary>
        private static string GetPathInFolder(string folder, string relative)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            var full = Path.GetFullPath(folder + relative);
            // Appending the separator keeps a sibling such as "C:\Game2" from matching the root
            // "C:\Game".
            var rootWithSep = Path.EndsInDirectorySeparator(root) ? root : root + Path.DirectorySeparatorChar;
            if (!string.Equals(full, root, StringComparison.OrdinalIgnoreCase) &&
                !full.StartsWith(rootWithSep, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException($"Path {relative} is outside of the target folder");
            return full;
        }

        /// <summary>
        /// Calling the counters with (0, 0) hides them. The success block offers the launch button.
        /// </summary>
        private void LoadingComplete()
        {
            Loading = false;
            SetPerFileCounter(0, 0);
            SetMainCounter(0, 0);
            ShowMessage(SuccStr, MessageState.Success);
            SuccLoadedBlock.Visibility= Visibility.Visible;
        }

        /// <summary>
        /// The event can be raised off the UI thread, so the bar update is marshalled. The progress
        /// percentage runs from 0 to 100.
        /// </summary>
        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, 
                new Action(() => SetPerFileCounter(e.ProgressPercentage, 100)));
        }

        /// <summary>
        /// (0, 0) hides the bar and any other pair shows it; for example, (42, 100) shows 42
        /// percent.
        /// </summary>
        private void SetPerFileCounter(int val, int maxval)
        {
            if (PerFileCounter.Visibility != Visibility.Visible)
            {
                if (val != 0 || maxval != 0)
                    PerFileCounter.Visibility = Visibility.Visible;
            }
            PerFileCounter.Maximum = maxval;
            PerFileCounter.Value = val;
            if (val == 0 && maxval == 0)
                PerFileCounter.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same show and hide rule as the per-file bar, but the value counts files, such as 3 of
        /// 12.
        /// </summary>
        private void SetMainCounter(int val, int maxval)
        {
            if (MainCounter.Visibility != Visibility.Visible)
            {
                if (val != 0 || maxval != 0)
                    MainCounter.Visibility = Visibility.Visible;
            }
            MainCounter.Maximum = maxval;
            MainCounter.Value = val;
            if (val == 0 && maxval == 0)
                MainCounter.Visibility = Visibility.Collapsed;
        }

        private void OpenBrowser_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute opens the address in the default browser.
            Process.Start(new ProcessStartInfo("https://game-portal.example/") { UseShellExecute = true });
        }

        

        private void ChangeLang(object sender, RoutedEventArgs e)
        {
            WriteLog("Changing language by user request");

            // Toggles the language. Start then re-runs the check so the messages appear in the new
            // language; during a download only the button texts change.
            Lang = Lang == "RUS" ? "ENG" : "RUS";
            SetLang();
            Start();
        }

        /// <summary>
        /// Sets every language-dependent control text and saves Lang to settings.
        /// </summary>
        private void SetLang()
        {
            StartLoadBtn.Content = Lang == "RUS" ? "НАЧАТЬ" : "START";
            Retry.Content = Lang == "RUS" ? "Повторить" : "Repeat";
            Retry1.Content = Lang == "RUS" ? "Повторить проверку" : "Repeat check";
            ManualDownload.Content = Lang == "RUS" ? "Ручная загрузка" : "Manual loading";
            SelectFolderBtn.Content = Lang == "RUS" ? "Выбрать папку" : "Select folder";
            Updatebtn.Content = Lang == "RUS" ? "ЗАГРУЗИТЬ" : "LOAD";
            SuccLoaded.Content = Lang == "RUS" ? "Запустить игру" : "Launch the game";
            UpdateMsg.Text = Lang == "RUS" ? "Вышла более актуальная версия загрузчика" : "A more current version of the bootloader has been released";
            LangBtn.Content = Lang == "RUS" ? "RU" : "EN";

            Properties.Settings.Default["Lang"] = Lang;
            Properties.Settings.Default.Save(); 
            WriteLog($"Language setted to \"{Lang}\"");
        }

        private void RetryCommand(object sender, RoutedEventArgs e)
        {
            WriteLog("Retry by user request");
            // Ignored while a check or a download is running.
            Start();
        }

        private void StartGame(object sender, RoutedEventArgs e)
        {
            // Appends a fixed executable name with a backslash; nothing happens if that file is
            // missing.
            var file_path = DownloadFolder + @"\3DXChat.exe";
            if (File.Exists(file_path))
            {
                Process.Start(new ProcessStartInfo(file_path));
            }
        }

        private void ShowLog_Click(object sender, RoutedEventArgs e)
        {
            // Passes the log text as it is now; the second argument selects Russian text when Lang
            // is "RUS".
            var LogW = new LogWindow(Log, Lang == "RUS");
            LogW.ShowDialog();
        }
    }
}
