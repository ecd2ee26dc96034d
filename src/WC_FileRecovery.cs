/*
 * Lets the user pick cache files, reads each one as text on a background thread, and lists the
 * type, names, modified time and revision that a regular expression pulls out of it. The worker
 * thread builds one ListViewItem per file and hands it to the UI thread through Invoke;
 * lviewBeginUpdate and lviewEndUpdate bracket the load, disabling and then re-enabling the menus.
 * The recover commands rename each listed file in its folder to a name built from its row: a
 * type-based extension, an optional iteration suffix, or a numbered "recoverN" fallback. Each
 * rename is written to a tab-delimited log that the restore command can read to rename files back.
 * Fields such as firstPath, cachePath and the static writers carry state between these steps, so
 * Open must finish before recover or export; until then their menu items stay disabled or hidden.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;
using static System.Environment;
using Microsoft.Win32;
using System.Diagnostics;

namespace WC_FileRecovery
{
    public partial class WC_FileRecovery : Form
    {
        /// <summary>
        /// Opened or created under the current user when the form is constructed; the Open handler
        /// reads its "LastPath" value to pick the dialog's starting folder and writes the chosen
        /// folder back after each successful selection.
        /// </summary>
        private RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\WC_FileRecovery");
        private string[] openfile = new string[100];

        /// <summary>
        /// Per-file scratch values. The worker thread resets them at the start of each file, fills
        /// them from regex matches, and copies them into the row's columns once the whole file has
        /// been scanned.
        /// </summary>
        private string altName;
        private string cachePath;
        private FileInfo firstPath;
        private string fileInfo;
        private string fileName;
        private string fileType;
        private string fileRev;
        /// <summary>
        /// Number of files picked in the dialog; used for the "[n/total]" progress text and the
        /// final "Done reading" message.
        /// </summary>
        private int numFiles;
        private string disclaimerMsg;
        public static bool devsw_created = false;
        /// <summary>
        /// Row built on the worker thread for the current file; Invoke passes it to UpdateForm,
        /// which adds it to the list on the UI thread.
        /// </summary>
        ListViewItem newRow;
        /// <summary>
        /// Assigned as the ListView's item sorter in the constructor; the column-click handler and
        /// the iteration option change its SortColumn and Order before calling Sort().
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// Next number for "recoverN" fallback names. It is reset to 1 for each recover run, moved
        /// past any recoverN file already in the folder, and advanced after each successful
        /// fallback rename.
        /// </summary>
        private int recoverFileCntr;
        /// <summary>
        /// Iteration suffix for the current row; renameFiles resets it to 1 for every row before
        /// probing existing ".1", ".2"… files.
        /// </summary>
        private int iterationCntr;
        private int extraWidth;
        /// <summary>
        /// Count of rows matched by the last Find; shown in labelFound.
        /// </summary>
        private int found;
        /// <summary>
        /// Set by the selected-files handler before it calls the shared recover handler. Cleared
        /// when the user answers No and at the end of a run, so later calls from the "all" menu
        /// default to every row.
        /// </summary>
        private bool recoverSelected;
        /// <summary>
        /// Timestamp and writer for the recovery log or the export file; logFile keeps the path so
        /// it can be shown after an export.
        /// </summary>
        public static DateTime rightNow;
        public static StreamWriter sw;
        public static string logFile;
        /// <summary>
        /// Timestamp and writer for the developer log during a load, or for the restore log during
        /// a restore; devsw_created gates every write to devsw.
        /// </summary>
        public static DateTime rightNow2;
        public static StreamWriter devsw;
        /// <summary>
        /// Timers for the whole load and for a recover run; their elapsed values are formatted as
        /// HH:MM:SS for the status label.
        /// </summary>
        public static Stopwatch stopwatchEvalAllFiles = new Stopwatch();
        public static TimeSpan tsEvalAllFiles;
        public static string elapsedTimeAllFiles;
        public static Stopwatch stopwatchRecoverFiles = new Stopwatch();
        public static TimeSpan tsRecoverFiles;
        public static string elapsedTimeRecoverFiles;
        /// <summary>
        /// Context menu for the ListView, built at runtime in Load. Its items call the same
        /// handlers as the File menu items and stay hidden until a load completes.
        /// </summary>
        private ContextMenuStrip myMenu;
        private ToolStripMenuItem myMenuRecoverSelectedFiles;
        private ToolStripMenuItem myMenuRecoverAllFiles;
        private ToolStripMenuItem myMenuExportResultsTable;
        /// <summary>
        /// Text shown by Help &gt; About; built in Load.
        /// </summary>
        public string aboutString;

        /// <summary>
        /// Sets up the form, caps its size to the screen, hides the developer menus and attaches
        /// the column sorter.
        /// </summary>
        public WC_FileRecovery()
        {
            InitializeComponent();

            // Code to make program work on monitors smaller than 1024x768
            if (Screen.PrimaryScreen.Bounds.Width <= 1000)
            {
                // On a screen 800 pixels wide the form becomes 760 wide; on any screen wider than
                // 1000 it stays at 1000.
                this.Width = (Screen.PrimaryScreen.Bounds.Width) - 40;
            }
            else
            {
                this.Width = 1000;
            }
            if (Screen.PrimaryScreen.Bounds.Height <= 600)
            {
                // Same rule for height: a 480-pixel-high screen gives a 440-pixel-high form,
                // otherwise 600.
                this.Height = (Screen.PrimaryScreen.Bounds.Height) - 40;
            }
            else
            {
                this.Height = 600;
            }
            // The width differs from 1000 only on narrow screens, and only then is the form
            // centered.
            if (this.Width != 1000) // then center the form if the form size is changed
            {
                StartPosition = FormStartPosition.CenterScreen;
            }

            // Turn off development options as default
            createDevLogFileToolStripMenuItem.Visible = false;
            // Both developer menu items stay hidden unless Load finds the matching environment
            // variables set.
            restoreRecoveredFilesToolStripMenuItem.Visible = false;

            // Create an instance of a ListView column sorter and assign it 
            lvwColumnSorter = new ListViewColumnSorter();
            // After this, every listView1.Sort() call orders rows by lvwColumnSorter's current
            // SortColumn and Order.
            listView1.ListViewItemSorter = lvwColumnSorter;

            // Set the name of the main thread for use later
            Thread.CurrentThread.Name = "MainThread";

        }

        /// <summary>
        /// Load applies environment-variable switches, shows the user agreement, sets tooltips and
        /// builds the ListView context menu.
        /// </summary>
        private void WC_FileRecovery_Load(object sender, EventArgs e)
        {
            // Check if WC_FileRecovery_CreateDevLog env is set to true
            try
            {
                // show the developer menus
                if (GetEnvironmentVariable("WC_FileRecovery_CreateDevLog").ToLower() == "true")
                {
                    // GetEnvironmentVariable returns null when the variable is unset, so ToLower
                    // throws; the empty catch then leaves the menu hidden. Only the value "true",
                    // in any letter case, shows it.
                    createDevLogFileToolStripMenuItem.Visible = true;
                }
            }
            catch { /* do nothing */}

            // Check if WC_FileRecovery_Restore is set to true
            try
            {
                // activate the restore menu option
                if (GetEnvironmentVariable("WC_FileRecovery_Restore").ToLower() == "true")
                {
                    // Shown and enabled together so the restore command can be used without
                    // loading any cache first.
                    restoreRecoveredFilesToolStripMenuItem.Visible = true;
                    restoreRecoveredFilesToolStripMenuItem.Enabled = true;
                }
            }
            catch { /* do nothing */}

            // Check if WC_FileRecovery_ShowBuild is set to true
            try
            {
                // show the build number
                if (GetEnvironmentVariable("WC_FileRecovery_ShowBuild")?.ToLower() == "true")
                {
                    // With WC_FileRecovery_ShowBuild set to true, version 2.3.7 gives the title
                    // "WC_FileRecovery 2.03.07"; otherwise it gives "WC_FileRecovery 2.03". The
                    // "?." here sends an unset variable to the else branch instead of the catch.
                    this.Text = "WC_FileRecovery " + Assembly.GetEntryAssembly().GetName().Version.Major.ToString()
                        + "." + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString("d2")
                        + "." + Assembly.GetEntryAssembly().GetName().Version.Build.ToString("d2");
                }
                else
                {
                    this.Text = "WC_FileRecovery " + Assembly.GetEntryAssembly().GetName().Version.Major.ToString()
                        + "." + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString("d2");
                }
            }
            catch { /* do nothing */}

            // Disclaimer
            if (!SystemInformation.UserName.ToLower().Contains("morgan"))
            {
                // The agreement is skipped only when the Windows user name contains a fixed
                // substring; every other user must accept it.
                disclaimerMsg = "WC_FileRecovery is a program developed by Alex Morgan\n" +
                                    "for recovering files in a corrupted Windchill cache.\n" +
                                    "It is being made freely available and user assumes\n" +
                                    "all responsibility for any and all results in its use.\n" +
                                    "Alex Morgan does not guarantee that any or all files\n" +
                                    "will be recovered correctly with WC_FileRecovery.\n\n" +
                                    "USE AT YOUR OWN RISK!\n\n" +
                                    "DO NOT USE WC_FileRecovery TO RECOVER FILES IN THE LOCAL CACHE!  ALWAYS COPY THE LOCAL CACHE AND RECOVER FILES IN THE COPIED CACHE.\n\n" +
                                    "Copyright " + '\u00A9' + " 2021 Alex Morgan\n\n" +
                                    "If you agree to these terms, click YES.  Otherwise, click NO.\n";

                // Button2 (No) is the default, so pressing Enter declines the agreement.
                if (MessageBox.Show(disclaimerMsg, "WC_FileRecovery User Agreement", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) // Answer is No.
                {
                    Application.Exit();
                }
            }

            // Clears the designer's placeholder text so nothing shows beside the search box before
            // a Find.
            labelFound.Text = "";
            recoverAllIterationsToolStripMenuItem.ToolTipText = "Sorts files (ascending) by Date Modified, then by Preferred Name and recovers \nall iterations, when multiple exist, by appending numeric suffixes (.1, .2, .3...).";
            recoverSelectedFilesToolStripMenuItem.ToolTipText = "Recovers only the files you have selected in the results list.";
            recoverAllFilesToolStripMenuItem.ToolTipText = "Recovers ALL files in the results list, regardless of whether you have any files selected.";
            createDevLogFileToolStripMenuItem.ToolTipText = "Creates a log file used during application development.\nThis option is only available to Alex Morgan at this time.";
            openToolStripMenuItem.ToolTipText = "Presents Open dialog to locate Creo cache files (lid_*.wfcont or sid_*.wfcont),\nopen the files, query them for specific attributes and present that data below.";
            restoreRecoveredFilesToolStripMenuItem.ToolTipText = "Restores original lid/sid filename from recovered files using data in log files from previous recover session.\nLog files are created in the cache recover folder and named WC_FileRecovery_yyyymmdd_hhmmss.log.\nThis assumes the recover folder, log file and recovered files still exist.";
            exportResultsToolStripMenuItem.ToolTipText = "Exports the results table, below, to a tab-delimited file.\nResults file is created in the cache recover folder and named WC_FileResults_yyyymmdd_hhmmss.log.";

            // I have to create a menu on the fly because the menu on the form can't handle the FullRowSelect option of the ListView
            myMenu = new ContextMenuStrip();
            myMenu.ShowCheckMargin = false;
            myMenu.ShowImageMargin = false;
            myMenu.Opening += new CancelEventHandler(myMenu_Opening);
            myMenuRecoverSelectedFiles = new ToolStripMenuItem("Recover Selected Files");
            myMenuRecoverAllFiles = new ToolStripMenuItem("Recover ALL Files");
            myMenuExportResultsTable = new ToolStripMenuItem("Export Results Table");
            myMenu.Items.AddRange(new ToolStripItem[] { myMenuRecoverSelectedFiles, myMenuRecoverAllFiles, myMenuExportResultsTable });
            // Attaching the menu to listView1 makes a right-click anywhere in the list open it.
            listView1.ContextMenuStrip = myMenu;
            myMenuRecoverSelectedFiles.Click += new EventHandler(this.recoverSelectedFilesToolStripMenuItem_Click);
            myMenuRecoverAllFiles.Click += new EventHandler(this.recoverFilesToolStripMenuItem_Click);
            myMenuExportResultsTable.Click += new EventHandler(this.exportResultsToolStripMenuItem_Click);
            // Hidden and disabled until lviewEndUpdate shows them, so recover and export cannot
            // run before a folder has been loaded.
            myMenuRecoverSelectedFiles.Visible = false;
            myMenuRecoverAllFiles.Visible = false;
            myMenuExportResultsTable.Visible = false;
            exportResultsToolStripMenuItem.Enabled = false;

            // Same wording as the agreement without the final Yes/No request; shown by the About
            // menu item.
            aboutString = "WC_FileRecovery is a program developed by Alex Morgan\n" +
                                    "for recovering files in a corrupted Windchill cache.\n" +
                                    "It is being made freely available and user assumes\n" +
                                    "all responsibility for any and all results in its use.\n" +
                                    "Alex Morgan does not guarantee that any or all files\n" +
                                    "will be recovered correctly with WC_FileRecovery.\n\n" +
                                    "USE AT YOUR OWN RISK!\n\n" +
                                    "DO NOT USE WC_FileRecovery TO RECOVER FILES IN THE LOCAL CACHE!  ALWAYS COPY THE LOCAL CACHE AND RECOVER FILES IN THE COPIED CACHE.\n\n" +
                                    "Copyright " + '\u00A9' + " 2021 Alex Morgan\n\n";
        }

        // Exists only to add information to the context menus
        private void myMenu_Opening(object sender, CancelEventArgs e)
        {
            // One selected row gives "Recover Selected File"; zero or several give "Recover
            // Selected Files".
            myMenuRecoverSelectedFiles.Text = "Recover Selected " + (listView1.SelectedItems.Count == 1 ? "File" : "Files");
        }

        // Open files to parse
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // determine the default directory to open
            try
            {
                // GetValue returns null until "LastPath" has been written, so ToString throws and
                // the catch below falls back to the home folder.
                cachePath = rk.GetValue("LastPath").ToString();
                if (!Directory.Exists(cachePath))
                {
                    // A remembered folder that no longer exists is replaced by the home folder
                    // built from HOMEDRIVE plus HOMEPATH.
                    cachePath = GetEnvironmentVariable("homedrive").ToString() + GetEnvironmentVariable("homepath").ToString();
                }
            }
            catch
            {   // default to the user's home directory if the LastPath registry entry is not created yet.
                cachePath = GetEnvironmentVariable("homedrive").ToString() + GetEnvironmentVariable("homepath").ToString();
            }

            // Three filter choices; FilterIndex 1 selects the first, the lid* pattern.
            openFileDialog.Filter = "lid* files (lid*.*)|lid*.*|sid* files (sid*.*)|sid*.*|*.wfcont files (*.wfcont)|*.wfcont";
            openFileDialog.FilterIndex = 1;
            openFileDialog.DefaultExt = "lid*.*";
            openFileDialog.InitialDirectory = cachePath;
            // Preset file name so the dialog opens showing the lid* pattern.
            openFileDialog.FileName = "lid*.*";
            openFileDialog.ShowReadOnly = false;
            openFileDialog.ReadOnlyChecked = false;
            // Several files may be chosen; the worker thread later reads FileName for the folder
            // and FileNames for the list of files.
            openFileDialog.Multiselect = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // FileName is the first selected file; its folder is saved so the next Open starts
                // there.
                FileInfo newPath = new FileInfo(openFileDialog.FileName);
                rk.SetValue("LastPath", newPath.DirectoryName);

                // Reset the column sort indicators
                for (int i = 0; i < listView1.Columns.Count; i++)
                {
                    // Removes any sort arrow from the headers before the list is reloaded.
                    listView1.Columns[i].ImageKey = "";
                    listView1.Columns[i].TextAlign = HorizontalAlignment.Left;
                }

                // Resets the option to checked so the load ends with the date-then-name ordering
                // that lviewEndUpdate applies.
                recoverAllIterationsToolStripMenuItem.Checked = true;   // This is not resetting when I close the form, so setting it back to default here.
                // As a background thread it does not keep the process alive if the form closes.
                // The Open handler returns at once and the UI stays responsive during the scan.
                Thread workerThread = new Thread(WorkerThreadMethod) { Name = "WorkerThread", IsBackground = true };
                workerThread.Start();
            }
        }

        // New thread to avoid having to use Control.Invoke with BackgroundWorker, which gets complicated.
        public void WorkerThreadMethod()
        {
            // Runs on the worker thread: clears the list, reads each selected file, extracts
            // fields with one regex, adds a row per file through Invoke, then restores the form.
            String namePath = string.Empty;

            // Invoke blocks until lviewBeginUpdate has run on the UI thread, so the list is empty
            // and in BeginUpdate mode before the first row arrives.
            listView1.Invoke(new ListViewDelegate(lviewBeginUpdate));

            string path;
            path = openFileDialog.FileName;
            // Taken from the dialog's FileNames so the progress text can show "[n/total]".
            numFiles = openFileDialog.FileNames.Length;
            int fileCntr = 1;
            // The first file's folder is the folder for the whole run; recover and export later
            // use firstPath.DirectoryName (and cachePath, copied from it) as the source and target
            // folder.
            firstPath = new FileInfo(path); // for display purposes only
            rightNow2 = DateTime.Now;

            Stopwatch stopwatch = new Stopwatch();
            // The developer log is written only when the user name contains the fixed substring
            // and the hidden "Create Dev Log File" item is checked. Its name follows the pattern
            // WC_FileRecovery_yyyyMMdd_HHmmss_dev.log in the loaded folder.
            if (SystemInformation.UserName.ToLower().Contains("morgan"))
            {
                if (createDevLogFileToolStripMenuItem.Checked)
                {
                    try
                    {
                        devsw = new StreamWriter(firstPath.DirectoryName + "\\WC_FileRecovery_" + rightNow2.ToString("yyyyMMdd_HHmmss") + "_dev.log");
                        devsw.WriteLine(rightNow2.ToString() + "\r\n");
                        devsw.WriteLine("\t\tRegex Match\tValue");
                        // Set only after the writer opened and its header lines were written;
                        // every later devsw write checks it.
                        devsw_created = true;
                    }
                    catch
                    {
                        devsw_created = false;
                    }
                }
            }

            try
            {
                // Restarted for each load; read after each file so the label shows the running
                // total.
                stopwatchEvalAllFiles.Reset();
                stopwatchEvalAllFiles.Start();
                foreach (string filePath in openFileDialog.FileNames)
                {
                    // Per-file timer, restarted for each file.
                    stopwatch.Reset();
                    stopwatch.Start();

                    // Initialize all flags to the same value for each loop
                    fileType = "";
                    fileName = "";
                    altName = "";
                    fileRev = "";

                    // For the third of ten files this becomes "[3/10] " followed by the full path.
                    namePath = "[" + fileCntr + "/" + numFiles + "] " + filePath;
                    fileCntr++;
                    FileInfo file = new FileInfo(filePath);
                    if (devsw_created)
                    {
                        devsw.WriteLine("\r\nSearching file:\t" + file + "\n");
                    }
                    fileInfo = file.Name;

                    // The file name fills the first column (cache name); renameFiles later uses
                    // it, lowercased, as the rename source.
                    newRow = new ListViewItem(fileInfo); // add filename to first column of a new row
                    // The whole file is read into one string so the regex can match across lines
                    // and NUL characters.
                    StreamReader reader = new StreamReader(filePath);
                    string fileContent = reader.ReadToEnd();
                    reader.Close();

                    // Regular Expression cookbook was very helpful during the creation of this:

                    Regex reg = new Regex(@"" +
                        @"#UGC:.+?\s(?<filetype>[\w-_/]+) " +
                        @"|CMNM ...(?<proname>[\w-]+)" +
                        @"|(?<prefix1>model_name)(?<prefix2>\0\W*)(?<altname2>[\w-]+)(?<postfix>\0.+)disp_outl_info" + // new 10/8/2018 for Creo 5
                        @"|model_name\0(?<altname>.+)\x2eFRM.+\nunrep|model_name\0(?<altname>.+)\x2eREP.+\nunrep|model_name\0(?<altname>.+)\x2eDGM.+\nunrep|model_name\0(?<altname>.+)\x2eLAY.+\nunrep|model_name\0(?<altname>.+)\x2eMRK.+\nunrep|model_name\0(?<altname>.+)\x2eDRW.+\nunrep" + // modified 10/8/2018 for Creo 5
                        @"|\x0aname\0?(?<altname2>[\w-]+)(?<a1>\0).+attributes" + // new 10/8/2018
                        @"|\x0aname\0?.?(?<altname2>[\w-]+)(?<a1>\0).+attribute" + // modified 10/8/2018
                        @"|#- REVS .+,\x2E*(?<rev>.*\x2b)");


                    // Each match fills at most one named group branch, tested in the order below.
                    // Later matches of filetype, proname, altname or rev overwrite earlier ones,
                    // so the last occurrence in the file wins; altname2 only fills altName while
                    // altName is still empty.
                    foreach (Match m in Regex.Matches(fileContent, reg.ToString()))
                    {
                        // The captured type, such as "PART" or "PART/SHEETMETAL", later chooses
                        // the file extension in renameFiles.
                        if (m.Groups["filetype"].Success)
                        {
                            fileType = m.Groups["filetype"].Value;
                            if (devsw_created)
                                devsw.WriteLine("Header\t[\"filetype\"]" + "\t" + m.Value.Trim() + "\t" + fileType);
                        }
                        else if (m.Groups["proname"].Success)
                        {
                            // The proname value goes to column 2, whose header reads "Alternate
                            // Name"; renameFiles uses it only when column 3 is empty.
                            fileName = m.Groups["proname"].Value.Trim();
                            if (devsw_created)
                                devsw.WriteLine("Header\t[\"proname\"] \t" + m.Value.Trim() + "\t" + fileName);
                        }
                        else if (m.Groups["altname"].Success)
                        {
                            // The altname value goes to column 3, headed "Preferred Name", which
                            // renameFiles tries first.
                            altName = m.Groups["altname"].Value.Trim();
                            if (devsw_created)
                                devsw.WriteLine("Body\t[\"altname\"] \t" + m.Value.Trim().Replace("\n", "") + "\t" + altName.Trim());
                        }
                        // Inserted all the conditions I saw in various version of Creo for now
                        else if (m.Groups["altname2"].Success)
                        {
                            // A fallback name: used only if no altname match came earlier in the
                            // file. An altname match later in the text still overwrites it.
                            if (altName.Length == 0) //  multiple possibilities here from above - if not found above, then look here
                            {
                                // The check sees fileType only if the filetype match appeared
                                // earlier in the text; when it did and the type is DRAW_TABLE or
                                // DWGFORM, altname2 matches are ignored.
                                if (fileType != "DRAW_TABLE" && fileType != "DWGFORM") // 11/4/2019 - v2.2.0 - do not overwrite altname if we find this in DRAW_TABLE or in DWGFORM
                                {
                                    altName = m.Groups["altname2"].Value.Trim();
                                    if (devsw_created)
                                    {
                                        // The developer log shows the matched text, then each
                                        // character, then each character's code; for example 'A'
                                        // is written as \x0041.
                                        devsw.WriteLine("Body\t[\"altname2\"]\t" + m.Value.Trim() + "\t" + altName);
                                        devsw.Write("\t            \t\t\t");
                                        foreach (char c in m.Value.Trim())
                                        {
                                            devsw.Write("   " + c + "\t");
                                        }
                                        devsw.WriteLine("\n");

                                        devsw.Write("\t            \t\t\t");
                                        foreach (char c in m.Value.Trim())
                                        {
                                            devsw.Write("\\x{0,4:x4}", Convert.ToInt32(c).ToString("x4"));
                                            devsw.Write("\t");
                                        }
                                        devsw.WriteLine("\n");
                                    }
                                }
                            }
                        }
                        else if (m.Groups["rev"].Success)
                        {
                            // found fileRev
                            fileRev = m.Groups["rev"].Value;
                            // The rev text is kept for every file but shown only for files whose
                            // names start with "lid".
                            if (devsw_created)
                                devsw.WriteLine("Header\t[\"rev\"]     \t" + m.Value + "\t" + fileRev);
                        }
                    }

                    // Add cache name and file type to the row then populate the remaining columns
                    newRow.SubItems.Add(fileType);
                    // Column order is fixed: 0 cache name, 1 type, 2 fileName (proname), 3
                    // altName, 4 date, 5 version. renameFiles, the sorter calls and export all
                    // read the columns by these indexes.
                    newRow.SubItems.Add(fileName);
                    newRow.SubItems.Add(altName);

                    // Get the file date and move its time forward or backward if we are on Daylight Savings Time
                    int dstchange = 0;
                    // dstchange shifts the shown time by an hour when the current time and the
                    // file's time differ in daylight-saving state. A file written at 10:00 outside
                    // DST and viewed during DST shows 11:00; the reverse case subtracts one hour.
                    DateTime localDateTime = DateTime.Now;
                    if (localDateTime.IsDaylightSavingTime())
                    {
                        if (!file.LastWriteTime.IsDaylightSavingTime())
                        {
                            dstchange = 1;
                        }
                    }
                    else
                    {
                        if (!localDateTime.IsDaylightSavingTime())
                        {
                            if (file.LastWriteTime.IsDaylightSavingTime())
                            {
                                dstchange = -1;
                            }
                        }
                    }
                    // Shown as month/day/year with a 12-hour clock and AM/PM; the recover log
                    // copies this text as-is.
                    newRow.SubItems.Add(file.LastWriteTime.AddHours(dstchange).ToString("MM/dd/yyyy hh:mm:ss tt")); // convert file's timestamp to a more readable format

                    // PadLeft(8) gives a 4-character revision four leading spaces, to suit the
                    // right-aligned Version column; sid files get an empty cell.
                    if (fileInfo.StartsWith("lid"))    // display the version only if it's a lid
                    {
                        newRow.SubItems.Add(fileRev.PadLeft(8));                                                     // display file version (if any)
                    }
                    else
                    {
                        // Every row therefore has exactly six sub-items, which renameFiles checks
                        // before reading the version.
                        newRow.SubItems.Add("");
                    }

                    // Elapsed time for this file alone, formatted HH:MM:SS.mmm.
                    stopwatch.Stop();
                    TimeSpan ts = stopwatch.Elapsed;
                    string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:000}",
                        ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);



                    // Running total for the whole load, shown at the end of the progress text.
                    tsEvalAllFiles = stopwatchEvalAllFiles.Elapsed;
                    elapsedTimeAllFiles = String.Format("{0:00}:{1:00}:{2:00}",
                        tsEvalAllFiles.Hours, tsEvalAllFiles.Minutes, tsEvalAllFiles.Seconds);


                    // Invoke runs UpdateForm on the UI thread and waits for it, so each row is in
                    // the list before the next file is read.
                    labelPath.Invoke(new StringParameterDelegate(UpdateForm), new Object[] { namePath + " (" + elapsedTimeAllFiles + ")", newRow });
                }

                // Final total, used by lviewEndUpdate in the "Done reading" message.
                stopwatchEvalAllFiles.Stop();
                tsEvalAllFiles = stopwatchEvalAllFiles.Elapsed;
                elapsedTimeAllFiles = String.Format("{0:00}:{1:00}:{2:00}",
                    tsEvalAllFiles.Hours, tsEvalAllFiles.Minutes, tsEvalAllFiles.Seconds);
            }
            catch (Exception openfileExc)
            {
                // Any exception ends the loop, so later files are not read; the caption names the
                // last file that was being handled.
                MessageBox.Show("Error: " + openfileExc.Message, "Error opening " + fileInfo, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (devsw_created)
                devsw.Close();
            // Cleared even when no log was opened, so a later restore or load starts from a known
            // state.
            devsw_created = false;

            // Reset the form
            listView1.Invoke(new ListViewDelegate(lviewEndUpdate));

            //// Since I have multiple threads, make sure I do not have any runaway ones
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Runs on the UI thread through Invoke: shows the progress text and adds the worker's row.
        /// </summary>
        private void UpdateForm(string text, ListViewItem newRow)
        {
            labelPath.Text = text;
            listView1.Items.Add(newRow);
        }

        /// <summary>
        /// Runs on the UI thread before the scan. Update() repaints so the "Clearing…" text appears
        /// before the rows are removed. Menus, search and the context items stay disabled until
        /// lviewEndUpdate.
        /// </summary>
        public void lviewBeginUpdate()
        {
            this.labelPath.Text = "Clearing existing files in table...";
            this.Update();
            fileToolStripMenuItem.Enabled = false;  // disable menus until newly loaded
            panel1.Enabled = false;
            myMenuRecoverSelectedFiles.Visible = false;
            myMenuRecoverAllFiles.Visible = false;
            myMenuExportResultsTable.Visible = false;
            exportResultsToolStripMenuItem.Enabled = false;
            this.Cursor = Cursors.WaitCursor;

            // Items are copied to a list first because removing rows while enumerating
            // listView1.Items directly would change the collection mid-loop.
            foreach (ListViewItem item in listView1.Items.Cast<ListViewItem>().ToList())
                item.Remove();
            // Suspends redraw while rows are added; lviewEndUpdate calls the matching EndUpdate.
            this.listView1.BeginUpdate();

        }

        /// <summary>
        /// Runs on the UI thread after the scan. It sets the status text, widths and default
        /// ordering, then ends the update batch and re-enables the menus.
        /// </summary>
        public void lviewEndUpdate()
        {
            // For example: "Done reading 12 files from: C:\cache (00:00:03)"; a single file gives
            // "1 file ".
            this.labelPath.Text = "Done reading " + numFiles + (numFiles == 1 ? " file " : " files ") + "from: " + firstPath.DirectoryName + " (" + elapsedTimeAllFiles + ")";
            // Recover All and the iteration option become usable only after a load; Recover
            // Selected is enabled by the selection handler.
            recoverAllFilesToolStripMenuItem.Enabled = true;
            recoverAllIterationsToolStripMenuItem.Enabled = true;

            // cachePath now names the loaded folder; the recover log, iteration probing, export
            // and restore dialog all use it.
            cachePath = firstPath.DirectoryName;    // save the directory for later

            // Resize the listView columns to fit the wider of header and content:
            this.listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            // Each column gets the wider of its content and header width plus 30 pixels. For
            // content 120 and header 90 the width is 150. The last column (Version) is then fixed
            // at 80.
            extraWidth = 30;
            for (int i = 0; i < this.listView1.Columns.Count; i++)
            {
                this.listView1.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.ColumnContent);
                int colContentWidth = this.listView1.Columns[i].Width;
                this.listView1.AutoResizeColumn(i, ColumnHeaderAutoResizeStyle.HeaderSize);
                int colHeaderWidth = this.listView1.Columns[i].Width;
                
                if (colHeaderWidth < colContentWidth)
                    this.listView1.Columns[i].Width = colContentWidth + extraWidth;
                else
                    this.listView1.Columns[i].Width = colHeaderWidth + extraWidth;
                
                if (i == (listView1.Columns.Count - 1))
                    this.listView1.Columns[i].Width = 80;
            }

            // Called directly (not through the event) to apply the date-then-name ordering when
            // the option is checked; if it is unchecked, the rows keep file order.
            recoverAllIterationsToolStripMenuItem_CheckedChanged(null, null);
            // Column 5 is Version; clearing sort indicators sets every header to left-aligned, so
            // it is set back here.
            listView1.Columns[5].TextAlign = HorizontalAlignment.Right; // version should be right-aligned, so set it back in the event the header alignment changed it

            // Ends the BeginUpdate batch started in lviewBeginUpdate, so the list redraws once
            // with all rows.
            this.listView1.EndUpdate();                                         // Resume updating the list
            this.Cursor = Cursors.Default;             // Restore normal cursor
            fileToolStripMenuItem.Enabled = true;      // Enable menus again
            panel1.Enabled = true;                     // Enable search box
            // The context items and Export become available now that rows exist.
            myMenuRecoverSelectedFiles.Visible = true;
            myMenuRecoverAllFiles.Visible = true;
            myMenuExportResultsTable.Visible = true;
            exportResultsToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Marks the run as selected-only, then reuses the shared recover handler; that handler
        /// clears the flag when it finishes or is cancelled.
        /// </summary>
        private void recoverSelectedFilesToolStripMenuItem_Click(object sender, EventArgs roweArgs)
        {
            recoverSelected = true;
            recoverFilesToolStripMenuItem_Click(null, null);
        }

        /// <summary>
        /// Confirms, opens the recovery log, finds the next free recoverN number, renames each
        /// target row through renameFiles, then updates the status and menus.
        /// </summary>
        private void recoverFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string file;
            if (recoverSelected)
            {
                // Keeping selection visible lets rows that failed to rename (and so stayed in the
                // list) still be seen as selected.
                listView1.HideSelection = false;    // or the user cannot see what was selected after the operation completes
                file = (listView1.SelectedItems.Count == 1 ? " file" : " files");
            }
            else
            {
                listView1.HideSelection = true;     // selected rows are undesirable when operating on all the rows
                file = " files";
            }

            // Restarted at 1 for each run; the loop below moves it past existing recoverN files.
            recoverFileCntr = 1;

            // For example: "Are you sure you want to recover SELECTED file in the list?" followed
            // by the folder. No clears the flag and leaves everything untouched.
            if (MessageBox.Show("Are you sure you want to recover" + (recoverSelected ? " SELECTED" : " ALL") +
                file + " in the list?\n(located in " +
                firstPath.DirectoryName + ")", "Recover Files?", MessageBoxButtons.YesNo) == DialogResult.No)
            {
                recoverSelected = false;
                return; // Answer is No
            }

            this.Cursor = Cursors.WaitCursor;
            rightNow = DateTime.Now;
            // The log goes in the loaded folder as WC_FileRecovery_yyyyMMdd_HHmmss.log. Each data
            // line is tab-separated with the cache name, type and new name first, which is the
            // layout the restore command splits on.
            sw = new StreamWriter(cachePath + "\\WC_FileRecovery_" + rightNow.ToString("yyyyMMdd_HHmmss") + ".log");
            logFile = cachePath + "\\WC_FileRecovery_" + rightNow.ToString("yyyyMMdd_HHmmss") + ".log";
            stopwatchRecoverFiles.Reset();
            stopwatchRecoverFiles.Start();

            sw.WriteLine("Recovering files in:\t" + cachePath + "\n");
            sw.WriteLine(rightNow.ToString() + "\r\n");
            sw.WriteLine("Cache Name\tFile Type\tNew Name\tDate Modified\tVersion");

            // Find the highest recoverNN prefixed file so we don't overwrite newly recovered files
            while (File.Exists(cachePath + "\\recover" + recoverFileCntr + ".prt") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".asm") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".drw") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".frm") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".sec") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".mrk") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".tbl") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".mfg") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".lay") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".dgm") |
                File.Exists(cachePath + "\\recover" + recoverFileCntr + ".rep")
                )
            {
                // Reached only while some recoverN file with one of the listed extensions exists.
                // If recover1.prt and recover2.drw exist, the counter ends at 3.
                recoverFileCntr = recoverFileCntr + 1;
            }

            // Selected Files or All Files
            if (recoverSelected)
            {
                // Only rows selected when the command started are processed.
                foreach (ListViewItem row in listView1.SelectedItems)
                {
                    renameFiles(row);
                }
            }
            else
            {
                // The list is copied because renameFiles removes each successfully renamed row
                // from listView1.Items.
                foreach (ListViewItem row in listView1.Items.Cast<ListViewItem>().ToList())
                {
                    renameFiles(row);
                }
            }

            this.Cursor = Cursors.Default;

            stopwatchRecoverFiles.Stop();
            tsRecoverFiles = stopwatchRecoverFiles.Elapsed;
            // Total time for the run, shown as HH:MM:SS in the status label.
            elapsedTimeRecoverFiles = String.Format("{0:00}:{1:00}:{2:00}",
                tsRecoverFiles.Hours, tsRecoverFiles.Minutes, tsRecoverFiles.Seconds);

            labelPath.Text = "Done recovering" + (recoverSelected ? " SELECTED" : " ALL") + file + "! (" + elapsedTimeRecoverFiles + ")";
            MessageBox.Show("Done!", "Recovery Complete", MessageBoxButtons.OK);
            // Selection is not restored after the run, so the menu item is disabled until the user
            // selects rows again.
            recoverSelectedFilesToolStripMenuItem.Enabled = false;  // set this to false always because nothing will be selected after this operation is complete
            // The list is empty only when every row was renamed; rows whose rename failed or had
            // no type stay, and Recover All then stays enabled for them.
            if (listView1.Items.Count == 0)
            {
                recoverAllFilesToolStripMenuItem.Enabled = false;   // this shouldn't be available anymore if we have recovered all the files in the list
                recoverAllIterationsToolStripMenuItem.Enabled = false;
                recoverAllIterationsToolStripMenuItem.Checked = true;
            }
            recoverSelected = false;
            // The log is closed only here, after every row has been handled.
            sw.Close();
        }

        /// <summary>
        /// Renames one row's cache file within the loaded folder. It prefers column 3's name, then
        /// column 2's, then a "recoverN" name when only the type is known; a row with no type is
        /// only logged. On success the row is removed from the list.
        /// </summary>
        private void renameFiles(ListViewItem row)
        {
            iterationCntr = 1;
            // Preferred name first
            if (row.SubItems[3].Text != string.Empty)
            {
                // Both the source name and the new name are lowercased, so a row's name "Bracket"
                // becomes "bracket" plus its extension.
                string cacheName = row.SubItems[0].Text.ToLower();
                string fileType = row.SubItems[1].Text;
                string realName = row.SubItems[3].Text.ToLower();   // preferred name, if exists
                string fileDate = row.SubItems[4].Text;
                string fileRev = "";
                // Rows built by the worker always have six sub-items; the count check and try keep
                // fileRev empty for any other row.
                if (row.SubItems.Count == 6)
                {
                    try
                    {
                        fileRev = row.SubItems[5].Text;
                    }
                    catch
                    {
                        fileRev = "";
                    }
                }
                else
                {
                    fileRev = "";
                }

                // Maps the type to an extension: "bracket" with type "PART/SHEETMETAL" becomes
                // "bracket.prt". A type not listed here leaves the name without an extension.
                switch (fileType)
                {
                    case "PART":
                    case "PART/SKEL_MODEL":
                    case "PART/BULK":
                    case "PART/SHEETMETAL":
                    case "PART/ECAD_BOARD_PART":
                    case "PART/HARNESS_PART":
                        realName = realName + ".prt";
                        break;
                    case "ASSEMBLY":
                    case "ASSEMBLY/ECAD_ASM":
                    case "ASSEMBLY/HARNESS_MFG":
                        realName = realName + ".asm";
                        break;
                    case "DRAWING":
                        realName = realName + ".drw";
                        break;
                    case "DWGFORM":
                        realName = realName + ".frm";
                        break;
                    case "SECTION":
                        realName = realName + ".sec";
                        break;
                    case "MARKUP":
                        realName = realName + ".mrk";
                        break;
                    case "DRAW_TABLE":
                        realName = realName + ".tbl";
                        break;
                    case "MFG_ASSEM/CAST":
                        realName = realName + ".mfg";
                        break;
                    case "LAYOUT":
                        realName = realName + ".lay";
                        break;
                    case "DIAGRAM":
                        realName = realName + ".dgm";
                        break;
                    case "GRAPH_REPORT":
                        realName = realName + ".rep";
                        break;
                    case "USER_SYMBOL":
                        realName = realName + ".sym";
                        break;
                }

                // With the option on, the first unused numeric suffix is appended: if
                // bracket.prt.1 and bracket.prt.2 exist, this file becomes bracket.prt.3. Because
                // rows were sorted by date then name, older copies of a name tend to get lower
                // numbers.
                if (recoverAllIterationsToolStripMenuItem.Checked)  // append iterations if necessary
                {
                    while (File.Exists(cachePath + "\\" + realName + "." + iterationCntr))   // if files with multiple iterations
                    {
                        iterationCntr++;
                    }
                    realName = realName + "." + iterationCntr;
                }

                try
                {
                    // File.Move throws an IOException when the target exists; the filtered catch
                    // below handles only that case.
                    File.Move(firstPath.DirectoryName + "\\" + cacheName, firstPath.DirectoryName + "\\" + realName); // rename original to preferred (i.e. real) name
                    // Log columns: cache name, type, new name, date, version, then a note; restore
                    // reads only the first three.
                    sw.WriteLine(cacheName + "\t" + fileType + "\t" + realName + "\t" + fileDate + "\t" + fileRev + "\tPreferred name found.");
                    row.Remove(); // remove the row once its file has been renamed
                }
                catch (IOException ioexc) when (File.Exists(firstPath.DirectoryName + "\\" + realName))
                {
                    // Shows size and modified time of both the existing file and the cache file.
                    // No is the default button; Yes deletes the existing file and retries the
                    // move.
                    FileInfo existFile = new FileInfo(firstPath.DirectoryName + "\\" + realName);
                    FileInfo newFile = new FileInfo(cachePath + "\\" + cacheName);
                    string existFileInfo = ioexc.Message + "\n";
                    existFileInfo += "    Size: " + existFile.Length.ToString() + "\n";
                    existFileInfo += "    Date Modified: " + existFile.LastWriteTime.ToString("MM/dd/yyyy hh:mm:ss tt") + "\n\n";
                    existFileInfo += "Overwrite existing file with...\n\n";
                    existFileInfo += realName + " (" + cacheName + ")\n";
                    existFileInfo += "    Size: " + newFile.Length.ToString() + "\n";
                    existFileInfo += "    Date Modified: " + newFile.LastWriteTime.ToString("MM/dd/yyyy hh:mm:ss tt");

                    if (MessageBox.Show(existFileInfo, "Previously recovered file already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        try
                        {
                            File.Delete(firstPath.DirectoryName + "\\" + realName);
                            File.Move(firstPath.DirectoryName + "\\" + cacheName, firstPath.DirectoryName + "\\" + realName); // rename original to preferred (i.e. real) name
                            sw.WriteLine(cacheName + "\t" + fileType + "\t" + realName + "\t" + fileDate + "\t" + fileRev + "\tPreferred name found.");
                            row.Remove(); // remove the row once its file has been renamed
                        }
                        catch (Exception oe)
                        {
                            string message2 = "Error: " + oe.Message;
                            MessageBox.Show(message2, "Error restoring " + cacheName + " to (" + fileType + "): " + realName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception e3)
                {
                    // Any other failure is reported and the row stays in the list, so it can be
                    // retried.
                    MessageBox.Show("Error: " + e3.Message, "Error restoring " + cacheName + " to (" + fileType + "): " + realName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // Take XXXXX_name if preferred name not found:
            else if (row.SubItems[2].Text != string.Empty)
            {
                // Same steps as the branch above, using column 2's name (from the proname match)
                // because column 3 is empty.
                string cacheName = row.SubItems[0].Text.ToLower();
                string fileType = row.SubItems[1].Text;
                string realName = row.SubItems[2].Text.ToLower();   // alternate name, if exists
                string fileDate = row.SubItems[4].Text;
                string fileRev = "";
                if (row.SubItems.Count == 6)
                {
                    try
                    {
                        fileRev = row.SubItems[5].Text;
                    }
                    catch
                    {
                        fileRev = "";
                    }
                }
                else
                {
                    fileRev = "";
                }

                switch (fileType)
                {
                    case "PART":
                    case "PART/SKEL_MODEL":
                    case "PART/BULK":
                    case "PART/SHEETMETAL":
                    case "PART/ECAD_BOARD_PART":
                    case "PART/HARNESS_PART":
                        realName = realName + ".prt";
                        break;
                    case "ASSEMBLY":
                    case "ASSEMBLY/ECAD_ASM":
                    case "ASSEMBLY/HARNESS_MFG":
                        realName = realName + ".asm";
                        break;
                    case "DRAWING":
                        realName = realName + ".drw";
                        break;
                    case "DWGFORM":
                        realName = realName + ".frm";
                        break;
                    case "SECTION":
                        realName = realName + ".sec";
                        break;
                    case "MARKUP":
                        realName = realName + ".mrk";
                        break;
                    case "DRAW_TABLE":
                        realName = realName + ".tbl";
                        break;
                    case "MFG_ASSEM/CAST":
                        realName = realName + ".mfg";
                        break;
                    case "LAYOUT":
                        realName = realName + ".lay";
                        break;
                    case "DIAGRAM":
                        realName = realName + ".dgm";
                        break;
                    case "GRAPH_REPORT":
                        realName = realName + ".rep";
                        break;
                    case "USER_SYMBOL":
                        realName = realName + ".sym";
                        break;
                }

                // Same suffix probing as above: the first free ".N" after the name-plus-extension
                // is used.
                if (recoverAllIterationsToolStripMenuItem.Checked)  // append iterations if necessary
                {
                    while (File.Exists(cachePath + "\\" + realName + "." + iterationCntr))   // if files with multiple iterations
                    {
                        iterationCntr++;
                    }
                    realName = realName + "." + iterationCntr;
                }

                try
                {
                    // On success the row is removed and the log line carries no note.
                    File.Move(firstPath.DirectoryName + "\\" + cacheName, firstPath.DirectoryName + "\\" + realName); // rename original to alternate name
                    sw.WriteLine(cacheName + "\t" + fileType + "\t" + realName + "\t" + fileDate + "\t" + fileRev);
                    row.Remove(); // remove the row once its file has been renamed
                }
                catch (IOException ioexc) when (File.Exists(firstPath.DirectoryName + "\\" + realName))
                {
                    // Same overwrite prompt as above; Yes deletes the existing file and moves the
                    // cache file into its place.
                    FileInfo existFile = new FileInfo(firstPath.DirectoryName + "\\" + realName);
                    FileInfo newFile = new FileInfo(cachePath + "\\" + cacheName);
                    string existFileInfo = ioexc.Message + "\n";
                    existFileInfo += "    Size: " + existFile.Length.ToString() + "\n";
                    existFileInfo += "    Date Modified: " + existFile.LastWriteTime.ToString("MM/dd/yyyy hh:mm:ss tt") + "\n\n";
                    existFileInfo += "Overwrite existing file with...\n\n";
                    existFileInfo += realName + " (" + cacheName + ")\n";
                    existFileInfo += "    Size: " + newFile.Length.ToString() + "\n";
                    existFileInfo += "    Date Modified: " + newFile.LastWriteTime.ToString("MM/dd/yyyy hh:mm:ss tt");

                    if (MessageBox.Show(existFileInfo, "Previously recovered file already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        try
                        {
                            File.Delete(firstPath.DirectoryName + "\\" + realName);
                            File.Move(firstPath.DirectoryName + "\\" + cacheName, firstPath.DirectoryName + "\\" + realName); // rename original to preferred (i.e. real) name
                            sw.WriteLine(cacheName + "\t" + fileType + "\t" + realName + "\t" + fileDate + "\t" + fileRev + "\tAlternate name found.");
                            row.Remove(); // remove the row once its file has been renamed
                        }
                        catch (Exception oe)
                        {
                            string message2 = "Error: " + oe.Message;
                            MessageBox.Show(message2, "Error restoring " + cacheName + " to (" + fileType + "): " + realName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch (Exception e3)
                {
                    // The row remains listed when the rename fails for any other reason.
                    MessageBox.Show("Error: " + e3.Message, "Error restoring " + cacheName + " to (" + fileType + "): " + realName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else    // come here only when preferred and alternate names were not found
            {
                // Only the type is known, so the file gets a numbered name; for example, counter 3
                // with type "PART" gives "recover3.prt".
                if (row.SubItems[1].Text != string.Empty)   // this means we found the file type, so we DO have a match from DD
                {
                    string cacheName = row.SubItems[0].Text.ToLower();
                    string fileType = row.SubItems[1].Text;
                    string realName = string.Empty;
                    switch (fileType)
                    {
                        case "PART":
                        case "PART/SKEL_MODEL":
                        case "PART/BULK":
                        case "PART/SHEETMETAL":
                        case "PART/ECAD_BOARD_PART":
                        case "PART/HARNESS_PART":
                            realName = "recover" + recoverFileCntr + ".prt";
                            break;
                        case "ASSEMBLY":
                        case "ASSEMBLY/ECAD_ASM":
                        case "ASSEMBLY/HARNESS_MFG":
                            realName = "recover" + recoverFileCntr + ".asm";
                            break;
                        case "DRAWING":
                            realName = "recover" + recoverFileCntr + ".drw";
                            break;
                        case "DWGFORM":
                            realName = "recover" + recoverFileCntr + ".frm";
                            break;
                        case "SECTION":
                            realName = "recover" + recoverFileCntr + ".sec";
                            break;
                        case "MARKUP":
                            realName = "recover" + recoverFileCntr + ".mrk";
                            break;
                        case "DRAW_TABLE":
                            realName = "recover" + recoverFileCntr + ".tbl";
                            break;
                        case "MFG_ASSEM/CAST":
                            realName = "recover" + recoverFileCntr + ".mfg";
                            break;
                        case "LAYOUT":
                            realName = "recover" + recoverFileCntr + ".lay";
                            break;
                        case "DIAGRAM":
                            realName = "recover" + recoverFileCntr + ".dgm";
                            break;
                        case "GRAPH_REPORT":
                            realName = "recover" + recoverFileCntr + ".rep";
                            break;
                        case "USER_SYMBOL":
                            realName = "recover" + recoverFileCntr + ".sym";
                            break;
                    }

                    try
                    {
                        File.Move(firstPath.DirectoryName + "\\" + cacheName, firstPath.DirectoryName + "\\" + realName); // rename original to preferred (i.e. real) name
                        // The counter moves on only after a successful move, so a failed rename
                        // leaves the number free for the next row.
                        recoverFileCntr++;
                        // Date and version columns are left empty; the first three columns still
                        // match what restore reads.
                        sw.WriteLine(cacheName + "\t" + fileType + "\t" + realName + "\t\t\tNo name found.");
                        row.Remove(); // remove the row once its file has been renamed
                    }
                    catch (Exception rec)
                    {
                        MessageBox.Show("Error: " + rec.Message, "Error restoring " + cacheName + " to (" + fileType + "): " + realName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Without a type no extension can be chosen: the file is not renamed, only
                    // logged, and the row stays in the list.
                    string cacheName = row.SubItems[0].Text.ToLower();
                    sw.WriteLine(cacheName + "\t\t\t\t\tUNABLE TO RECOVER THIS FILE");
                }
            }
        }

        /// <summary>
        /// Closes the application from the File menu.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        // this code is modified from this discussion: https://social.msdn.microsoft.com/Forums/en-US/0ee7f3a7-f8b1-4c50-8ca5-28e28f2fce30/listviewssortmethod-and-imageonright?forum=winforms
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The iteration option depends on the date-then-name ordering, so manual column
            // sorting is refused while it is checked.
            if (recoverAllIterationsToolStripMenuItem.Checked)
            {
                MessageBox.Show("Sorting is disabled while Recover All Iterations option is checked.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Clears every header's arrow and alignment so only the clicked column shows one.
            for (int i = 0; i < this.listView1.Columns.Count; i++)
            {
                this.listView1.Columns[i].ImageKey = "";
                this.listView1.Columns[i].TextAlign = HorizontalAlignment.Left;
            }

            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                {
                    // Clicking the current sort column a second time flips ascending to descending
                    // and swaps the arrow.
                    lvwColumnSorter.Order = SortOrder.Descending;

                    //This is where you put the image on the right
                    this.listView1.Columns[e.Column].ImageKey = "SortDescending.bmp";
                }
                else
                {
                    lvwColumnSorter.Order = SortOrder.Ascending;

                    //This is where you put the image on the right
                    this.listView1.Columns[e.Column].ImageKey = "SortAscending.bmp";
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = e.Column;
                // A new column always starts ascending.
                lvwColumnSorter.Order = SortOrder.Ascending;

                //This is where you put the image on the right
                this.listView1.Columns[e.Column].ImageKey = "SortAscending.bmp";
            }

            // Sort() reorders rows with lvwColumnSorter using the column and order just set.
            this.listView1.Sort();
            // Restores right alignment for the Version header after the loop above set it left.
            listView1.Columns[5].TextAlign = HorizontalAlignment.Right; // version should be right-aligned, so set it back in the event the header alignment changed it

        }

        /// <summary>
        /// When checked, sorts by date (column 4) and then by preferred name (column 3), leaving
        /// only the name column's arrow. Unchecking changes nothing in the list; it only re-enables
        /// column sorting.
        /// </summary>
        private void recoverAllIterationsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (recoverAllIterationsToolStripMenuItem.Checked)
            {
                // Turn off existing sorting, if any
                for (int i = 0; i < this.listView1.Columns.Count; i++)
                {
                    this.listView1.Columns[i].ImageKey = "";
                    this.listView1.Columns[i].TextAlign = HorizontalAlignment.Left;
                }

                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = 4;
                lvwColumnSorter.Order = SortOrder.Ascending;

                //This is where you put the image on the right
                this.listView1.Columns[4].ImageKey = "SortAscending.bmp";

                // Sort files by date modified first
                this.listView1.Sort();

                // Turn off date column sorting
                listView1.Columns[4].ImageKey = "";
                // The date arrow is removed so only the final sort column (preferred name) shows
                // an indicator.
                listView1.Columns[4].TextAlign = HorizontalAlignment.Left;

                // Set the column number that is to be sorted; default to ascending.
                lvwColumnSorter.SortColumn = 3;
                lvwColumnSorter.Order = SortOrder.Ascending;

                //This is where you put the image on the right
                this.listView1.Columns[3].ImageKey = "SortAscending.bmp";

                // Sort files secondarily by preferred name
                this.listView1.Sort();

                listView1.Columns[5].TextAlign = HorizontalAlignment.Right; // version should be right-aligned, so set it back in the event the header alignment changed it
            }
        }

        /// <summary>
        /// Selects every row with any cell containing the search text, ignoring case, and counts
        /// those rows. An empty search text matches every row, since every string contains "".
        /// </summary>
        private void buttonFind_Click(object sender, EventArgs e)
        {
            // clear the items currently selected:
            foreach (ListViewItem row in listView1.SelectedItems)
                row.Selected = false;

            // Reset for each search, so the label reports only this search's matches.
            found = 0;

            // this searches all columns in every row of the listview table
            foreach (ListViewItem rowFound in listView1.Items)
            {
                foreach (ListViewItem.ListViewSubItem cell in rowFound.SubItems)
                {
                    if (cell.Text.ToLower().Contains(textSearchBox.Text.ToLower()))
                    {
                        // Once a cell matches, the row is selected and the cell loop is left, so
                        // each row counts once.
                        listView1.Items[rowFound.Index].Selected = true;

                        found++;
                        // The first matching row is scrolled to the top of the view.
                        if (found == 1)
                        {
                            listView1.TopItem.EnsureVisible();
                            listView1.TopItem = listView1.Items[rowFound.Index];
                            break;
                        }
                        break;
                    }
                }
            }

            // display the results:
            labelFound.Text = found + (found == 1 ? " item found." : " items found.");

            // Set focus back to the ListView
            listView1.Focus();
        }

        private void textBox1_Leave(object sender, EventArgs e)
        {
        }

        private void textBox1_Enter(object sender, EventArgs e)
        {
            // Clears the previous result count as soon as the search box gets focus.
            labelFound.Text = "";
        }

        /// <summary>
        /// Recover Selected is enabled exactly while at least one row is selected.
        /// </summary>
        private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (listView1.SelectedItems.Count > 0)
            {
                recoverSelectedFilesToolStripMenuItem.Enabled = true;
            }
            else
            {
                recoverSelectedFilesToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Reads a recovery log and renames each recovered file back to its cache name in the log's
        /// folder. Writes a WC_FileRestore_yyyyMMdd_HHmmss.log alongside, and reports counts of
        /// restored and failed files.
        /// </summary>
        private void restoreRecoveredFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            restoreFileDialog.Filter = "WC_FileRecovery log files (WC_FileRecovery_*.log)|WC_FileRecovery_*.log";
            restoreFileDialog.FilterIndex = 1;
            restoreFileDialog.DefaultExt = "log";
            restoreFileDialog.InitialDirectory = cachePath;
            restoreFileDialog.FileName = "";
            restoreFileDialog.ShowReadOnly = false;
            restoreFileDialog.ReadOnlyChecked = false;
            restoreFileDialog.Multiselect = true;
            if (restoreFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Only the first chosen log (FileName) is read.
                    StreamReader reader = new StreamReader(restoreFileDialog.FileName);
                    string line;
                    int filesRestored = 0;
                    int filesRestoreFailed = 0;
                    // The log's folder becomes the folder for every rename in this restore.
                    firstPath = new FileInfo(restoreFileDialog.FileName); // for display purposes only
                    rightNow2 = DateTime.Now;
                    try
                    {
                        // Opening this log can fail (for example, a read-only folder); the restore
                        // then proceeds without it because devsw_created stays false.
                        devsw = new StreamWriter(firstPath.DirectoryName + "\\WC_FileRestore_" + rightNow2.ToString("yyyyMMdd_HHmmss") + ".log");
                        devsw_created = true;
                    }
                    catch (Exception)
                    {
                        devsw_created = false;
                    }

                    if (devsw_created)
                    {
                        devsw.WriteLine("Restoring files in:\t" + firstPath.DirectoryName + "\n");
                        devsw.WriteLine(rightNow2.ToString() + "\r\n");
                        devsw.WriteLine("Real Name\tCache Name");
                    }

                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] values = line.Split('\t');

                        // Lines with fewer than three tab fields are skipped. The header line is
                        // also skipped, because its second field "File Type" is not a known type,
                        // as are "UNABLE TO RECOVER" lines, whose second field is empty.
                        if (values.Length >= 3)
                            switch (values[1])
                            {
                                case "PART":
                                case "PART/SKEL_MODEL":
                                case "PART/BULK":
                                case "PART/SHEETMETAL":
                                case "PART/ECAD_BOARD_PART":
                                case "PART/HARNESS_PART":
                                case "ASSEMBLY":
                                case "ASSEMBLY/ECAD_ASM":
                                case "ASSEMBLY/HARNESS_MFG":
                                // The list also accepts "ASSEMBLY/INTRCH"; any other type in field
                                // 1 leaves the line unused.
                                case "ASSEMBLY/INTRCH":
                                case "DRAWING":
                                case "DWGFORM":
                                case "SECTION":
                                case "MARKUP":
                                case "DRAW_TABLE":
                                case "MFG_ASSEM/CAST":
                                case "LAYOUT":
                                case "DIAGRAM":
                                case "GRAPH_REPORT":
                                case "USER_SYMBOL":
                                    string cacheName = values[0];
                                    string realName = values[2];
                                    // Only recovered files that still exist are renamed back; a
                                    // missing one counts as neither restored nor failed.
                                    if (File.Exists(firstPath.DirectoryName + "\\" + realName))
                                    {
                                        try
                                        {
                                            // Moves the recovered name back to the cache name;
                                            // this fails if a file with the cache name already
                                            // exists, and the failure is counted and logged.
                                            File.Move(firstPath.DirectoryName + "\\" + realName, firstPath.DirectoryName + "\\" + cacheName);
                                            filesRestored++;
                                            if (devsw_created)
                                                devsw.WriteLine(realName + "\t" + cacheName);
                                        }
                                        catch (Exception exc)
                                        {
                                            filesRestoreFailed++;
                                            if (devsw_created)
                                                devsw.WriteLine(realName + "\t" + exc);
                                        }
                                    }
                                    break;
                            }
                    }
                    reader.Close();

                    if (devsw_created)
                        devsw.Close();
                    devsw_created = false;
                    // For example: "5 files successfully restored. 1 file restores failed."
                    MessageBox.Show(filesRestored + " files successfully restored.\n" + filesRestoreFailed + " file restores failed.", "Restore status", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (IOException)
                {
                    MessageBox.Show("Error opening selected log file!\nFile may be open in another application.\nClose file and try again.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception pe)
                {
                    MessageBox.Show("Error opening Selected log file!\n\n" + pe.ToString(), "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Writes the current table to WC_FileResults_yyyyMMdd_HHmmss.log in the loaded folder.
        /// Every cell is followed by a tab, and an empty cell becomes a lone tab, so columns stay
        /// aligned with the header.
        /// </summary>
        private void exportResultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                rightNow = DateTime.Now;
                sw = new StreamWriter(cachePath + "\\WC_FileResults_" + rightNow.ToString("yyyyMMdd_HHmmss") + ".log");
                logFile = cachePath + "\\WC_FileResults_" + rightNow.ToString("yyyyMMdd_HHmmss") + ".log";
                // The header uses only major and minor version numbers; for version 2.3.7 it reads
                // "WC_FileRecovery 2.03".
                sw.WriteLine("WC_FileRecovery " + Assembly.GetEntryAssembly().GetName().Version.Major.ToString()
                    + "." + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString("d2") + " query results for files in:\t"
                    + cachePath + "\n");
                sw.WriteLine(rightNow.ToString() + "\r\n");
                // Column titles match the list: column 2 holds the proname value and column 3 the
                // altname value.
                sw.WriteLine("Cache Name\tFile Type\tAlternate Name\tPreferred Name\tDate Modified\tVersion");

                foreach (ListViewItem row in listView1.Items)
                {
                    for (int i = 0; i < row.SubItems.Count; i++)
                    {
                        if (row.SubItems[i].Text != string.Empty)
                        {
                            sw.Write(row.SubItems[i].Text + "\t");
                        }
                        else
                        {
                            sw.Write("\t");
                        }
                    }
                    // Each row ends with a trailing tab before the newline.
                    sw.Write("\n");
                }

                sw.Close();
                MessageBox.Show("Current results written to:\n" + logFile, "File saved.", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception fe)
            {
                MessageBox.Show("Error saving results to file!\n" + fe.ToString(), "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(aboutString, "WC_FileRecovery", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void userGuideToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The user guide PDF is expected next to the executable; Process.Start opens it with
            // its associated program.
            string currentDirectory = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            Console.WriteLine("Current directory: " + currentDirectory);
            try
            {
                System.Diagnostics.Process.Start(currentDirectory + "\\WC_FileRecovery 2 User Guide.pdf");
            }
            catch (InvalidOperationException)
            {
                MessageBox.Show("Error opening User Guide!\n\nNo file name was specified.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                MessageBox.Show("Error opening User Guide!\n\n" + currentDirectory + "\\WC_FileRecovery 2 User Guide.pdf\n\nAn error occurred when opening the associated file or\nthe file could not be found.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
                MessageBox.Show("Error opening User Guide!\n\n" + currentDirectory + "\\WC_FileRecovery 2 User Guide.pdf\n\n", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Signatures matching lviewBeginUpdate/lviewEndUpdate and UpdateForm, so the worker thread
        /// can pass them to Control.Invoke.
        /// </summary>
        private delegate void ListViewDelegate();
        private delegate void StringParameterDelegate(string value, ListViewItem row);
    }
}
