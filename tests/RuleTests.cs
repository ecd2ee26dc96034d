/*
 * Checks the rules the jobs rest on. ListViewColumnSorter is tested directly on bare ListViewItems
 * and ArrayLists. The other tests go through the form with Ui: how cache text fills the columns,
 * how recovered names get extensions and numbers, which restore log lines are counted, and how
 * find reports its count. Cache.Write supplies raw text where a layout is needed that Cache.Add
 * cannot produce.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WC_FileRecovery.Tests
{
    /// <summary>The rules the jobs rest on: sorting, parsing, renaming, restoring and finding.</summary>
    public class RuleTests
    {
        [Fact]
        public void Sorter_ComparesDatesAsDates_OtherTextIgnoringCase_DescendingReverses_NoneKeepsOrder()
        {
            // Setting SortColumn to 1 moves the previous column to 0. Those cells are empty and
            // always tie, so only column 1 decides the result. compare keeps just the sign.
            ListViewColumnSorter sorter = new ListViewColumnSorter { SortColumn = 1 };
            Func<string, string, int> compare = (x, y) => Math.Sign(sorter.Compare(new ListViewItem(new[] { "", x }), new ListViewItem(new[] { "", y })));

            Assert.Equal(SortOrder.None, sorter.Order);
            // Order starts as None, so the sorter returns 0 even though "b" follows "a".
            Assert.Equal(0, compare("b", "a"));
            sorter.Order = SortOrder.Ascending;
            // Compared as dates, 9 AM comes before 1 PM; as text, "09" would follow "01".
            Assert.Equal(-1, compare("01/01/2020 09:00:00 AM", "01/01/2020 01:00:00 PM"));
            // Across a year end, the later year's text starts with "01" and would sort first as
            // text, but as dates it comes last.
            Assert.Equal(-1, compare("12/31/2019 11:00:00 PM", "01/01/2020 09:00:00 AM"));
            // Case is ignored, so "apple" precedes "Banana", which an ordinal compare would put
            // first.
            Assert.Equal(-1, compare("apple", "Banana"));
            Assert.Equal(0, compare("BRACKET", "bracket"));
            sorter.Order = SortOrder.Descending;
            // Descending negates each result, for dates and for text alike.
            Assert.Equal(1, compare("12/31/2019 11:00:00 PM", "01/01/2020 09:00:00 AM"));
            Assert.Equal(1, compare("apple", "Banana"));
        }

        [Fact]
        public void Sorter_BreaksTiesByThePreviouslySortedColumn_AsTheTwoSortsOfRecoverAllIterationsNeed()
        {
            // More than 16 rows, where the unstable sort of ArrayList, which Mono's ListView
            // uses, no longer keeps the order of equal rows.
            ArrayList rows = new ArrayList();
            // Each of name0 to name9 appears three times, and each block of ten rows has one date:
            // the first ten the newest, the last ten the oldest.
            for (int i = 0; i < 30; i++)
                rows.Add(new ListViewItem(new[] { "", "", "", "name" + (i % 10), (i < 10 ? "01/01/2020" : i < 20 ? "12/31/2019" : "06/01/2019") + " 10:00:00 AM" }));
            ListViewColumnSorter sorter = new ListViewColumnSorter { SortColumn = 4, Order = SortOrder.Ascending };
            rows.Sort(sorter);
            // Changing SortColumn stores column 4 and its Ascending order as the previous sort, so
            // rows with equal names fall back to date order.
            sorter.SortColumn = 3;
            rows.Sort(sorter);
            // i / 3 picks the name and i % 3 the date, oldest first, so each name is followed by
            // its three dates in time order. Substring keeps only the date part.
            Assert.Equal(Enumerable.Range(0, 30).Select(i => "name" + (i / 3) + (new[] { " 06/01/2019", " 12/31/2019", " 01/01/2020" })[i % 3]),
                rows.Cast<ListViewItem>().Select(r => r.SubItems[3].Text + " " + r.SubItems[4].Text.Substring(0, 10)));
        }

        [Fact]
        public void Parsing_FillsEachColumn_KeepsAnEarlierAltname_SkipsAltname2ForTablesAndForms_VersionsOnlyLidFiles()
        {
            using (Cache cache = new Cache())
            {
                // lid_1 is raw text with a type line, a model_name entry, a later body name entry
                // and a revision line. sid_4 has a slashed type and a revision.
                string[] files =
                {
                    cache.Write("lid_1.wfcont", "#UGC:2 DRAWING 1 \nmodel_name\0MAIN.DRW x\nunrep\n\nname\0other\0 x attributes\n#- REVS 0, B.2+"),
                    cache.Add("lid_2.wfcont", "DRAW_TABLE", "TABLE", "table_body"),
                    cache.Add("lid_3.wfcont", "DWGFORM", null, "form_body"),
                    cache.Add("sid_4.wfcont", "PART/SHEETMETAL", "PLATE", "plate", "A.1+"),
                };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    Func<string, string[]> row = name => list.Items.Cast<ListViewItem>().Single(r => r.Text == name).SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).Skip(1).ToArray();
                    // Preferred Name takes MAIN from the earlier entry without its .DRW ending,
                    // and the later body name is not used. The revision is shown padded.
                    Assert.Equal(new[] { "DRAWING", "", "MAIN", "01/01/2020 10:00:00 AM", "    B.2+" }, row("lid_1.wfcont"));
                    // For DRAW_TABLE, and for DWGFORM on the next line, the body name is left out
                    // of Preferred Name, while a header name still fills Alternate Name.
                    Assert.Equal(new[] { "DRAW_TABLE", "TABLE", "" }, row("lid_2.wfcont").Take(3));
                    Assert.Equal(new[] { "DWGFORM", "", "" }, row("lid_3.wfcont").Take(3));
                    // The slashed type is kept whole, and a sid file shows no version even though
                    // it has a revision line.
                    Assert.Equal(new[] { "PART/SHEETMETAL", "PLATE", "plate", "01/01/2020 10:00:00 AM", "" }, row("sid_4.wfcont"));
                });
            }
        }

        [Fact]
        public void Renaming_AddsTheTypesExtension_AndTheNextFreeSuffix_PreferringTheBodyName()
        {
            using (Cache cache = new Cache())
            {
                // An existing bracket.prt.1 makes the next free suffix 2.
                File.WriteAllText(Path.Combine(cache.Folder, "bracket.prt.1"), "earlier");
                // Expected extensions by base type: PART gives .prt, ASSEMBLY/HARNESS_MFG gives
                // .asm and USER_SYMBOL gives .sym. ASSEMBLY/INTRCH gets none, so it becomes
                // swap.1. Without a body name the lowercased header name is used.
                string[] files =
                {
                    cache.Add("lid_1.wfcont", "PART/SKEL_MODEL", "HEADER", "bracket"),
                    cache.Add("lid_2.wfcont", "ASSEMBLY/HARNESS_MFG", "HARNESS"),
                    cache.Add("lid_3.wfcont", "USER_SYMBOL", null, "arrow"),
                    cache.Add("lid_4.wfcont", "ASSEMBLY/INTRCH", "SWAP"),
                };
                Ui.Run(form =>
                {
                    form.Open(files);
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                });
                Assert.Equal(new[] { "arrow.sym.1", "bracket.prt.1", "bracket.prt.2", "harness.asm.1", "swap.1" }, cache.FilesBesideTheLogs());
                string[] log = cache.Read(cache.Files("WC_FileRecovery_*.log").Single()).Split('\n');
                // The log line has cache name, type, new name, date, eight spaces where there is
                // no revision, and a note when the body name was used; lid_2, named from its
                // header, has no note.
                Assert.Contains("lid_1.wfcont\tPART/SKEL_MODEL\tbracket.prt.2\t01/01/2020 10:00:00 AM\t        \tPreferred name found.", log);
                Assert.Contains("lid_2.wfcont\tASSEMBLY/HARNESS_MFG\tharness.asm.1\t01/01/2020 10:00:00 AM\t        ", log);
            }
        }

        [Fact]
        public void Renaming_TypedRowsWithoutAName_TakeTheNextFreeRecoverNumber_InLaterRunsToo()
        {
            using (Cache cache = new Cache())
            {
                // Both rows have a type but no name, and they are recovered in separate runs, each
                // with its own log.
                string first = cache.Add("lid_1.wfcont", "PART");
                string second = cache.Add("lid_2.wfcont", "PART");
                Ui.Run(form =>
                {
                    form.Open(first);
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                    form.Open(second);
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                });
                Assert.DoesNotContain(Ui.Boxes, b => b.StartsWith("Error"));
                // The second run must skip recover1.prt and take recover2.prt with no error box.
                Assert.Equal(new[] { "recover1.prt", "recover2.prt" }, cache.Files("recover*"));
                // The log file names sort by time, so Last is the second run's log. In it the
                // unnamed row has empty date and version fields.
                Assert.Contains("lid_2.wfcont\tPART\trecover2.prt\t\t\tNo name found.", cache.Read(cache.Files("WC_FileRecovery_*.log").Last()));
            }
        }

        [Fact]
        public void Renaming_WithoutIterations_AddsNoSuffix_AndAsksBeforeOverwriting()
        {
            using (Cache cache = new Cache())
            {
                // A kept.prt from before collides with the first row's unsuffixed name.
                File.WriteAllText(Path.Combine(cache.Folder, "kept.prt"), "earlier");
                string[] files = { cache.Add("lid_1.wfcont", "PART", null, "kept"), cache.Add("lid_2.wfcont", "PART", null, "plain") };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    // This unchecks Recover All Iterations, so names get no numeric suffix.
                    form.ClickMenu("recoverAllIterationsToolStripMenuItem");
                    // Yes confirms Recover All, and No refuses to overwrite kept.prt.
                    Ui.Answers.Enqueue("Yes");
                    Ui.Answers.Enqueue("No");
                    form.ClickMenu("recoverAllFilesToolStripMenuItem");
                    // The refused row stays listed while plain.prt is created; kept.prt keeps its
                    // earlier content.
                    Assert.Equal(new[] { "lid_1.wfcont" }, list.Column(0));
                });
                Assert.Contains(Ui.Boxes, b => b.StartsWith("Previously recovered file already exists: "));
                Assert.Equal("earlier", cache.Read("kept.prt"));
                Assert.Equal(new[] { "kept.prt", "lid_1.wfcont", "plain.prt" }, cache.FilesBesideTheLogs());
            }
        }

        [Fact]
        public void Restore_SkipsHeaderBlankUnknownAndMissingLines_AndCountsMovesAndFailures()
        {
            using (Cache cache = new Cache())
            using (new Variable("WC_FileRecovery_Restore", "true"))
            {
                cache.Write("back.prt.1", "recovered");
                cache.Write("taken.asm.1", "recovered");
                // lid_2.wfcont already exists, so moving taken.asm.1 back to that name has to
                // fail.
                cache.Write("lid_2.wfcont", "in the way");
                // The log has a title line, a blank line, a header and five data lines. Only lid_1
                // and lid_2 are counted; the missing gone.prt.1, the FOO type and the
                // unrecoverable row are expected to be skipped without counting.
                string log = cache.Write("WC_FileRecovery_20200101_100000.log", "Recovering files in:\t" + cache.Folder + "\n\n"
                    + "Cache Name\tFile Type\tNew Name\tDate Modified\tVersion\n"
                    + "lid_1.wfcont\tPART\tback.prt.1\t01/01/2020 10:00:00 AM\t\tPreferred name found.\n"
                    + "lid_2.wfcont\tASSEMBLY\ttaken.asm.1\t01/01/2020 10:00:00 AM\t\n"
                    + "lid_3.wfcont\tPART\tgone.prt.1\t01/01/2020 10:00:00 AM\t\n"
                    + "lid_4.wfcont\tFOO\tback.prt.1\t\t\n"
                    + "lid_5.wfcont\t\t\t\t\tUNABLE TO RECOVER THIS FILE\n");
                Ui.FileToPick = log;
                Ui.Run(form => form.ClickMenu("restoreRecoveredFilesToolStripMenuItem"));
                Assert.Equal("Restore status: 1 files successfully restored.\n1 file restores failed.", Ui.Boxes.Last());
                // StartsWith is used because Cache.Write appends a counter line to every file it
                // writes.
                Assert.StartsWith("recovered", cache.Read("lid_1.wfcont"));
                Assert.StartsWith("recovered", cache.Read("taken.asm.1"));
            }
        }

        [Fact]
        public void Find_CountsOneItemInTheSingular_AnEmptyBoxMatchesEveryRow()
        {
            using (Cache cache = new Cache())
            {
                string[] files = { cache.Add("lid_1.wfcont", "PART", "BRACKET"), cache.Add("lid_2.wfcont", "PART", "PLATE") };
                Ui.Run(form =>
                {
                    ListView list = form.Open(files);
                    form.Get<TextBox>("textSearchBox").Text = "plate";
                    form.Get<Button>("buttonFind").PerformClick();
                    // One match is reported in the singular.
                    Assert.Equal("1 item found.", form.Get<Label>("labelFound").Text);
                    form.Get<TextBox>("textSearchBox").Text = "";
                    form.Get<Button>("buttonFind").PerformClick();
                    // An empty search box selects every row, and the count then uses the plural.
                    Assert.Equal(2, list.SelectedItems.Count);
                    Assert.Equal("2 items found.", form.Get<Label>("labelFound").Text);
                });
            }
        }
    }
}
