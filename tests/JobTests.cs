/*
 * Runs each job a user starts, end to end. Each test writes cache files into a temporary Cache
 * folder and runs the real form on its own UI thread through Ui.Run. It then drives the form
 * through menu items, buttons and File > Open, and checks the rows, labels, message boxes recorded
 * in Ui.Boxes and the files left in the folder. Boxes are answered Yes, else OK, unless Ui.Answers
 * queues other buttons, and file dialogs receive Ui.FileToPick. A Variable sets an environment
 * variable for one test; the tests that use one expect it to make an extra menu item available.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace WC_FileRecovery.Tests
{
    /// <summary>One test per job a user starts, through the form's own menus.</summary>
    public class JobTests
    {
        [Fact]
        public void Start_ShowsTheAgreementFirst_NoClosesTheProgram_YesLeavesTheTitledWindow()
        {
            // Run answers the agreement with the default Yes, so the form stays up. The No path is
            // checked after Run through StartBoxes and MainExitCode, which Ui.StartOnce captured
            // by running the program's Main once with No queued.
            Ui.Run(form =>
            {
                Assert.StartsWith("WC_FileRecovery User Agreement: ", Assert.Single(Ui.Boxes));
                Assert.True(form.Visible);
                Assert.Equal("WC_FileRecovery 2.02", form.Text);
                // Other tests index columns by this order: 0 is Cache Name, 3 Preferred Name, 4
                // Date Modified.
                Assert.Equal(new[] { "Cache Name", "File Type", "Alternate Name", "Preferred Name", "Date Modified", "Version" },
                    form.Get<ListView>("listView1").Columns.Cast<ColumnHeader>().Select(c => c.Text));
            });
            Assert.Equal(0, Ui.MainExitCode);
            Assert.StartsWith("WC_FileRecovery User Agreement: ", Assert.Single(Ui.StartBoxes));
        }

        [Fact]
        public void Open_ListsOneRowPerFile_RemembersTheFolder_AndASecondOpenReplacesTheRows()
        {
            using (Cache cache = new Cache())
            {
                // Each file gets a header name, a body name and a revision. The sid file is kept
                // out of the first open so the second open can show whether rows are replaced.
                string[] five = Enumerable.Range(1, 5).Select(i => cache.Add("lid_" + i + ".wfcont", "PART", "BRACKET-0" + i, "bracket_0" + i, "A.3+")).ToArray();
                string sid = cache.Add("sid_9.wfcont", "DRAWING", "SHEET", "sheet", "B.1+");
                Ui.Run(form =>
                {
                    ListView list = form.Open(five);
                    Assert.Equal(5, list.Items.Count);
                    // The header name lands in Alternate Name and the body name in Preferred Name.
                    // The date is Cache.Write's default time, and the version is padded with four
                    // leading spaces.
                    Assert.Equal(new[] { "lid_1.wfcont", "PART", "BRACKET-01", "bracket_01", "01/01/2020 10:00:00 AM", "    A.3+" },
                        list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text));
                    // Ui.Open waits for this label's "Done reading" prefix, so the same text also
                    // marks the end of the load; the time in parentheses is only matched by
                    // pattern.
                    Assert.Matches(@"^Done reading 5 files from: " + cache.Folder + @" \(\d\d:\d\d:\d\d\)$", form.Get<Label>("labelPath").Text);
                    Assert.Equal(cache.Folder, Registry.CurrentUser.OpenSubKey(@"Software\WC_FileRecovery").GetValue("LastPath"));

                    // Only two rows may remain, so the five rows of the first open must have been
                    // cleared, not appended to. Names are ordered before comparing because the
                    // list order is not checked here.
                    list = form.Open(five[4], sid);
                    Assert.Equal(new[] { "lid_5.wfcont", "sid_9.wfcont" }, list.Column(0).OrderBy(n => n));
                });
            }
        }

        [Fact]
        public void RecoverAll_RenamesEveryNamedOrTypedRow_LogsTheRest_AndEmptiesTheList()
        {
            using (Cache cache = new Cache())
            {
                // In order: a typed row with both names, one with only a header name, one with
                // only a body name, one with only a type, and one with no type line at all.
                string[] files =
                {
                    cache.Add("lid_1.wfcont", "PART", "BRACKET", "bracket"),
                    cache.Add("lid_2.wfcont", "ASSEMBLY", "TOP"),
                    cache.Add("lid_3.wfcont", "DRAWING", null, "sheet"),
                    cache.Add("lid_4.wfcont", "PART"),
                    cache.Add("lid_5.wfcont", null),
                };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                    // Boxes[0] is the agreement shown when the form opened, so the confirmation is
                    // Boxes[1]; Ui answers it Yes by default.
                    Assert.StartsWith("Recover Files?: Are you sure you want to recover ALL files", Ui.Boxes[1]);
                    Assert.Equal(new[] { "lid_5.wfcont" }, list.Column(0));
                });
                // The body name wins over the header name. Names are lowercased and get the type's
                // extension plus a suffix of 1, while the typed row with no name becomes
                // recover1.prt with no suffix. The untyped file keeps its cache name.
                Assert.Equal(new[] { "bracket.prt.1", "lid_5.wfcont", "recover1.prt", "sheet.drw.1", "top.asm.1" }, cache.FilesBesideTheLogs());
                string log = cache.Read(Assert.Single(cache.Files("WC_FileRecovery_*.log")));
                // The unrecoverable row is logged with empty type, new name, date and version
                // fields.
                Assert.Contains("lid_5.wfcont\t\t\t\t\tUNABLE TO RECOVER THIS FILE", log);
            }
        }

        [Fact]
        public void RecoverSelected_IsEnabledBySelection_AndRenamesOnlyTheSelectedRows()
        {
            using (Cache cache = new Cache())
            {
                string[] files = { cache.Add("lid_1.wfcont", "PART", null, "one"), cache.Add("lid_2.wfcont", "PART", null, "two") };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    // With no row selected the menu item starts disabled.
                    Assert.False(form.Menu("recoverSelectedFilesToolStripMenuItem").Enabled);
                    list.Items.Cast<ListViewItem>().Single(r => r.Text == "lid_2.wfcont").Selected = true;
                    Assert.True(form.Menu("recoverSelectedFilesToolStripMenuItem").Enabled);

                    ContextMenuStrip menu = list.ContextMenuStrip;
                    menu.Show(list, new Point(5, 5));
                    // With one row selected, the context menu's first item reads in the singular;
                    // the menu is closed before that item is clicked.
                    Assert.Equal("Recover Selected File", menu.Items[0].Text);
                    menu.Close();
                    menu.Items[0].PerformClick();
                    Assert.Equal(new[] { "lid_1.wfcont" }, list.Column(0));
                });
                // Only the selected row is renamed, and the unselected cache file is left as it
                // was.
                Assert.Equal(new[] { "lid_1.wfcont", "two.prt.1" }, cache.FilesBesideTheLogs());
            }
        }

        [Fact]
        public void RecoverAllIterations_NumbersCopiesOfANameFromTheOldest_AndLocksSorting()
        {
            using (Cache cache = new Cache())
            {
                // All three rows share one body name and differ only in modified time. They are
                // passed to Open newest first, so any later order must come from the form.
                string newest = cache.Add("lid_1.wfcont", "PART", null, "bracket", null, new DateTime(2020, 1, 1, 13, 0, 0));
                string middle = cache.Add("lid_2.wfcont", "PART", null, "bracket", null, new DateTime(2020, 1, 1, 9, 0, 0));
                string oldest = cache.Add("lid_3.wfcont", "PART", null, "bracket", null, new DateTime(2019, 12, 31, 10, 0, 0));
                // Contents are kept oldest first, to match the suffixes .1, .2 and .3 below.
                string[] contents = new[] { oldest, middle, newest }.Select(File.ReadAllText).ToArray();
                Ui.Run(form =>
                {
                    ListView list = form.Open(newest, middle, oldest);
                    // A fresh form starts with Recover All Iterations checked, and the rows then
                    // appear oldest first although they were opened newest first.
                    Assert.True(form.Menu("recoverAllIterationsToolStripMenuItem").Checked);
                    Assert.Equal(new[] { "lid_3.wfcont", "lid_2.wfcont", "lid_1.wfcont" }, list.Column(0));
                    // With iterations checked, a header click shows a box instead of sorting.
                    ClickHeader(list, 0);
                    Assert.StartsWith(": Sorting is disabled while Recover All Iterations option is checked.", Ui.Boxes.Last());
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                });
                // Suffix numbers follow age, so the oldest copy becomes bracket.prt.1.
                Assert.Equal(contents, new[] { "bracket.prt.1", "bracket.prt.2", "bracket.prt.3" }.Select(cache.Read));
            }
        }

        [Fact]
        public void ColumnHeaderClick_SortsAscendingThenDescending_WithTheArrowImage()
        {
            using (Cache cache = new Cache())
            {
                // Date order (lid_2, lid_3, lid_1) differs from name order (a, b, C). The 13:00
                // time displays as 01:00:00 PM, which as plain text would sort before 09:00:00 AM.
                string[] files =
                {
                    cache.Add("lid_1.wfcont", "PART", null, "b", null, new DateTime(2020, 1, 1, 13, 0, 0)),
                    cache.Add("lid_2.wfcont", "PART", null, "a", null, new DateTime(2019, 12, 31, 9, 0, 0)),
                    cache.Add("lid_3.wfcont", "PART", null, "C", null, new DateTime(2020, 1, 1, 9, 0, 0)),
                };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    // The option starts checked, so this click unchecks it and lets header clicks
                    // sort.
                    form.ClickMenu("recoverAllIterationsToolStripMenuItem");
                    ClickHeader(list, 4);
                    Assert.Equal(new[] { "lid_2.wfcont", "lid_3.wfcont", "lid_1.wfcont" }, list.Column(0));
                    Assert.Equal("SortAscending.bmp", list.Columns[4].ImageKey);
                    // A second click on the same column reverses the order and swaps the arrow
                    // image.
                    ClickHeader(list, 4);
                    Assert.Equal(new[] { "lid_1.wfcont", "lid_3.wfcont", "lid_2.wfcont" }, list.Column(0));
                    Assert.Equal("SortDescending.bmp", list.Columns[4].ImageKey);
                    ClickHeader(list, 3);
                    // A new column sorts ascending and ignores case, giving a, b, C where an
                    // ordinal compare would put C first. It also clears the arrow on the previous
                    // column.
                    Assert.Equal(new[] { "a", "b", "C" }, list.Column(3));
                    Assert.Equal("", list.Columns[4].ImageKey);
                });
            }
        }

        [Fact]
        public void Find_SelectsMatchingRowsInAnyColumn_AndCountsThem()
        {
            using (Cache cache = new Cache())
            {
                // The search word sits in Alternate Name for lid_1 and inside Preferred Name for
                // lid_2.
                string[] files = { cache.Add("lid_1.wfcont", "PART", "BRACKET"), cache.Add("lid_2.wfcont", "ASSEMBLY", null, "top_bracket"), cache.Add("lid_3.wfcont", "PART", null, "plate") };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    form.Get<TextBox>("textSearchBox").Text = "Bracket";
                    form.Get<Button>("buttonFind").PerformClick();
                    // "Bracket" matches both BRACKET and top_bracket, so the find ignores case and
                    // looks past the first column; the plate row stays unselected.
                    Assert.Equal(new[] { "lid_1.wfcont", "lid_2.wfcont" }, list.SelectedItems.Cast<ListViewItem>().Select(r => r.Text).OrderBy(n => n));
                    Assert.Equal("2 items found.", form.Get<Label>("labelFound").Text);
                });
            }
        }

        [Fact]
        public void ExportResultsTable_WritesTheHeaderAndOneTabEndedLinePerRow()
        {
            using (Cache cache = new Cache())
            {
                // A full lid row, and a sid file with no type line.
                string[] files = { cache.Add("lid_1.wfcont", "PART", "BRACKET", "bracket", "A.3+"), cache.Add("sid_2.wfcont", null) };
                Ui.Run(form =>
                {
                    form.Open(files);
                    form.ClickMenu("exportResultsToolStripMenuItem");
                });
                // The export is written into the opened folder, and the closing box gives its full
                // path.
                string export = Assert.Single(cache.Files("WC_FileResults_*.log"));
                Assert.Equal("File saved.: Current results written to:\n" + cache.Folder + "\\" + export, Ui.Boxes.Last());
                string[] lines = cache.Read(export).Split('\n');
                Assert.Equal("WC_FileRecovery 2.02 query results for files in:\t" + cache.Folder, lines[0].TrimEnd('\r'));
                // Every row ends with a tab, and the file ends with a newline, which leaves an
                // empty last element after Split.
                Assert.Equal(new[]
                {
                    "Cache Name\tFile Type\tAlternate Name\tPreferred Name\tDate Modified\tVersion",
                    "sid_2.wfcont\t\t\t\t01/01/2020 10:00:00 AM\t\t",
                    "lid_1.wfcont\tPART\tBRACKET\tbracket\t01/01/2020 10:00:00 AM\t    A.3+\t",
                    "",
                }, lines.Skip(4).Select(l => l.TrimEnd('\r')));
            }
        }

        [Fact]
        public void RestoreRecoveredFiles_MovesEachLoggedFileBackToItsCacheName()
        {
            // The variable is what this test expects to make the restore menu item available.
            using (Cache cache = new Cache())
            using (new Variable("WC_FileRecovery_Restore", "true"))
            {
                string[] files = { cache.Add("lid_1.wfcont", "PART", null, "one"), cache.Add("lid_2.wfcont", "DRAWING", "TWO") };
                string[] contents = files.Select(File.ReadAllText).ToArray();
                Ui.Run(form =>
                {
                    form.Open(files);
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                    // The recovery log just written is the file the restore dialog is answered
                    // with, so FileToPick is set before the click.
                    Ui.FileToPick = Path.Combine(cache.Folder, cache.Files("WC_FileRecovery_*.log").Single());
                    // Available is checked, not Visible, because Visible reads false while the
                    // drop-down is closed.
                    Assert.True(form.Menu("restoreRecoveredFilesToolStripMenuItem").Available);
                    form.ClickMenu("restoreRecoveredFilesToolStripMenuItem");
                });
                Assert.Equal("Restore status: 2 files successfully restored.\n0 file restores failed.", Ui.Boxes.Last());
                // Each file is back under its cache name with its original content.
                Assert.Equal(contents, files.Select(File.ReadAllText));
                // Restoring writes a log of its own, apart from the recovery log.
                Assert.Single(cache.Files("WC_FileRestore_*.log"));
            }
        }

        [Fact]
        [Trait("User", "morgan")]
        public void DevLog_ForMorganWithTheOptionChecked_LogsEachMatch_AndALaterOpenStillReads()
        {
            // The test fails unless the current Windows user name contains this text; the Trait
            // lets runners filter it out.
            Assert.Contains("morgan", SystemInformation.UserName.ToLower());
            using (Cache cache = new Cache())
            using (new Variable("WC_FileRecovery_CreateDevLog", "true"))
            {
                string file = cache.Add("lid_1.wfcont", "PART", "BRACKET", "bracket", "A.3+");
                Ui.Run(form =>
                {
                    Assert.True(form.Menu("createDevLogFileToolStripMenuItem").Available);
                    // The first click checks the option, and the open while it is checked writes
                    // the dev log.
                    form.ClickMenu("createDevLogFileToolStripMenuItem");
                    form.Open(file);
                    form.ClickMenu("createDevLogFileToolStripMenuItem");
                    // After the option is unchecked again, a later open of the same file must
                    // still load its one row.
                    Assert.Single(form.Open(file).Items);
                });
                // Dev log lines are tab separated into section, pattern name, matched text and
                // value, under the header checked next. For the Body altname2 line only the start
                // is checked.
                string log = cache.Read(Assert.Single(cache.Files("*_dev.log")));
                Assert.Contains("\t\tRegex Match\tValue", log);
                Assert.Contains("Header\t[\"filetype\"]\t#UGC:2 PART\tPART", log);
                Assert.Contains("Header\t[\"proname\"] \tCMNM 000BRACKET\tBRACKET", log);
                Assert.Contains("Body\t[\"altname2\"]\t", log);
            }
        }

        [Fact]
        public void ShowBuild_PutsTheBuildNumberInTheTitle()
        {
            // The variable adds the build number to the title shown in the agreement test.
            using (new Variable("WC_FileRecovery_ShowBuild", "true"))
                Ui.Run(form => Assert.Equal("WC_FileRecovery 2.02.00", form.Text));
        }

        [Fact]
        public void About_ShowsTheAboutText()
        {
            Ui.Run(form =>
            {
                form.ClickMenu("aboutToolStripMenuItem");
                // The box caption is the program name, and its text is the form's aboutString
                // field unchanged.
                Assert.Equal("WC_FileRecovery: " + form.aboutString, Ui.Boxes.Last());
                Assert.StartsWith("WC_FileRecovery is a program developed by", form.aboutString);
            });
        }

        [Fact]
        public void UserGuide_ShipsBesideTheProgram_AndIsOpenedFromThere()
        {
            string built = Path.GetDirectoryName(typeof(WC_FileRecovery).Assembly.Location);
            // The guide must be copied into the build output, and it must begin with the PDF file
            // signature.
            Assert.StartsWith("%PDF-", File.ReadAllText(Path.Combine(built, "WC_FileRecovery 2 User Guide.pdf")));
            Ui.Run(form => form.ClickMenu("userGuideToolStripMenuItem"));
            // The host cannot open documents here, so the error box names the guide it tried,
            // beside the running executable (the test runner here).
            Assert.Contains(Path.GetDirectoryName(Application.ExecutablePath) + "\\WC_FileRecovery 2 User Guide.pdf", Ui.Boxes.Last());
        }

        [Fact]
        public void Exit_ClosesTheProgram()
        {
            Ui.Run(form =>
            {
                form.ClickMenu("exitToolStripMenuItem");
                // Exit may dispose the form or only hide it; either passes.
                Assert.True(form.IsDisposed || !form.Visible);
            });
        }

        internal static void ClickHeader(ListView list, int column)
        {
            // OnColumnClick is protected, so it is called through reflection to raise ColumnClick
            // as a header click would, with no pointer needed.
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { new ColumnClickEventArgs(column) });
        }
    }
}
