using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The form keeps state in statics and the process has one working directory and one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WC_FileRecovery.Tests
{
    /// <summary>
    /// Drives the real form on a UI thread of its own and answers its modal boxes and file dialogs,
    /// as a user would.
    /// </summary>
    static class Ui
    {
        /// <summary>Captions and texts of the message boxes seen, in order.</summary>
        public static readonly List<string> Boxes = new List<string>();
        /// <summary>Button texts to press on the next message boxes; "Yes", else "OK", when empty.</summary>
        public static readonly Queue<string> Answers = new Queue<string>();
        /// <summary>What the next file dialog gets typed into its file name box.</summary>
        public static string FileToPick;
        public static int MainExitCode = -1;
        public static string[] StartBoxes;

        // Before the first form, the program's own Main runs once and is answered No, so the
        // domain's entry assembly is the program's, as when it is started. A main window that
        // opens without any box is closed.
        static void StartOnce()
        {
            if (StartBoxes != null)
                return;
            Answers.Enqueue("No");
            OnUiThread(() => MainExitCode = AppDomain.CurrentDomain.ExecuteAssembly(typeof(WC_FileRecovery).Assembly.Location), true);
            StartBoxes = Boxes.ToArray();
        }

        public static void Run(Action<WC_FileRecovery> job)
        {
            StartOnce();
            Boxes.Clear();
            OnUiThread(() =>
            {
                using (WC_FileRecovery form = new WC_FileRecovery())
                {
                    form.Show();
                    job(form);
                }
            }, false);
        }

        static void OnUiThread(Action body, bool closeMainForm)
        {
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) => Answer(closeMainForm);
                    timer.Start();
                    try { body(); }
                    catch (Exception exc) { failure = exc; }
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool ended = thread.Join(TimeSpan.FromSeconds(60));
            Answers.Clear();
            Assert.True(ended, "The form did not finish: " + string.Join(" | ", Boxes));
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        static void Answer(bool closeMainForm)
        {
            List<Form> forms = Application.OpenForms.Cast<Form>().ToList();
            foreach (Form box in forms.Where(f => f.Modal))
            {
                List<Control> controls = All(box).ToList();
                if (box.GetType().Name == "DialogForm")
                {
                    controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = FileToPick;
                    controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    continue;
                }
                List<Button> buttons = controls.OfType<Button>().ToList();
                if (buttons.Count == 0)
                    continue;
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                Boxes.Add(box.Text + ": " + text);
                string answer = Answers.Count > 0 ? Answers.Dequeue() : buttons.Any(b => b.Text == "Yes") ? "Yes" : "OK";
                buttons.First(b => b.Text == answer).PerformClick();
            }
            if (closeMainForm && Boxes.Count == 0 && !forms.Any(f => f.Modal))
                forms.OfType<WC_FileRecovery>().Where(f => f.Visible).ToList().ForEach(f => f.Close());
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        public static T Get<T>(this Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static ToolStripMenuItem Menu(this Form form, string name)
        {
            return form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(item => item.Name == name);
        }

        public static void ClickMenu(this Form form, string menuItem)
        {
            form.Menu(menuItem).PerformClick();
        }

        /// <summary>File > Open of the given files, waiting until the list is loaded.</summary>
        public static ListView Open(this Form form, params string[] files)
        {
            FileToPick = string.Join(" ", files.Select(f => "\"" + f + "\""));
            Label status = form.Get<Label>("labelPath");
            status.Text = "";
            form.ClickMenu("openToolStripMenuItem");
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!status.Text.StartsWith("Done reading") && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.StartsWith("Done reading", status.Text);
            return form.Get<ListView>("listView1");
        }

        public static string[] Column(this ListView list, int column)
        {
            return list.Items.Cast<ListViewItem>().Select(row => row.SubItems[column].Text).ToArray();
        }
    }

    /// <summary>A temporary folder with cache files written for one test.</summary>
    sealed class Cache : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wcfr_" + Guid.NewGuid().ToString("N"));
        static int written;

        public Cache()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>Writes a cache file of a type with header (alternate) and body (preferred) names.</summary>
        public string Add(string cacheName, string type, string headerName = null, string bodyName = null, string rev = null, DateTime? modified = null)
        {
            string text = "junk\n" + (type == null ? "" : "#UGC:2 " + type + " 1234 \n")
                + (headerName == null ? "" : "CMNM 000" + headerName + "\n")
                + (rev == null ? "" : "#- REVS 0, " + rev + "\n")
                + (bodyName == null ? "" : "\nname\0" + bodyName + "\0 x attributes\n");
            return Write(cacheName, text, modified);
        }

        public string Write(string cacheName, string text, DateTime? modified = null)
        {
            string path = Path.Combine(Folder, cacheName);
            File.WriteAllText(path, text + "#" + (written++) + "\n");
            File.SetLastWriteTime(path, modified ?? new DateTime(2020, 1, 1, 10, 0, 0));
            return path;
        }

        public string Read(string name)
        {
            return File.ReadAllText(Path.Combine(Folder, name));
        }

        public string[] Files(string pattern)
        {
            return Directory.GetFiles(Folder, pattern).Select(Path.GetFileName).OrderBy(f => f).ToArray();
        }

        public string[] FilesBesideTheLogs()
        {
            return Files("*.*").Where(f => !f.EndsWith(".log")).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>Sets an environment variable for one test.</summary>
    sealed class Variable : IDisposable
    {
        readonly string name;

        public Variable(string name, string value)
        {
            this.name = name;
            Environment.SetEnvironmentVariable(name, value);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(name, null);
        }
    }
}
