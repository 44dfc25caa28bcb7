/*
 * Tests the CreateLibrary form inside the test process, driving its buttons and answering the
 * message boxes and dialogs it opens. The static constructor sends the program's settings to a
 * per-run config folder, and each test starts with no library file there. A Windows Forms timer
 * looks every 50 ms for modal forms whose caption has an entry in replies. It runs that answer
 * once per window handle and records the caption in seen. The pump helpers process messages until
 * a condition holds, so assertions can wait for the scan to write tracks or to show its closing
 * box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

// One form at a time: the program's settings and the modal boxes are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CreateMPlayerLibrary.Tests
{
    /// <summary>
    /// Drives the form that Program.Main runs: clicks its buttons and answers its message boxes
    /// and dialogs, as a user does, while a Windows Forms timer ticks in their modal loops.
    /// </summary>
    public class LibraryFormTests : IDisposable
    {
        /// <summary>
        /// Set once by the static constructor, so every test in the run reads and writes the same
        /// file.
        /// </summary>
        static readonly string LibraryFile;
        static readonly string Music = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "music");
        /// <summary>
        /// Keyed by window caption. A later Reply for the same caption replaces the earlier answer.
        /// </summary>
        readonly Dictionary<string, Action<Form>> replies = new Dictionary<string, Action<Form>>();
        /// <summary>
        /// Captions of the boxes that were answered, in order. Tests compare this list to prove
        /// which boxes appeared and how often.
        /// </summary>
        readonly List<string> seen = new List<string>();
        /// <summary>
        /// Its Tick runs on the UI thread, so it also fires inside a message box's own modal loop,
        /// which is where the answers are given.
        /// </summary>
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
        CreateLibrary form;

        static LibraryFormTests()
        {
            // A fault inside a modal loop then fails the test instead of opening Mono's error box.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            // Before the form's settings first read the application-data folder.
            string configHome = Path.Combine(Path.GetTempPath(), "mplayer-tests-" + Guid.NewGuid());
            // This must be set before any form reads its settings, because Mono's application-data
            // folder follows XDG_CONFIG_HOME.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
            LibraryFile = Path.Combine(configHome, "M-Player", "Library.xml");
        }

        public LibraryFormTests()
        {
            // xUnit creates a new instance for each test, so every test starts with the folder
            // present. File.Delete does nothing when the file is already absent.
            Directory.CreateDirectory(Path.GetDirectoryName(LibraryFile));
            File.Delete(LibraryFile);
            // A dialog's form is used again the next time it opens, with a new window handle.
            var answered = new HashSet<IntPtr>();
            answerer.Tick += (s, e) =>
            {
                // ToList takes a copy, because answering a box can close it and change OpenForms
                // while it is being enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Modal leaves out the form under test. answered.Add returns false for a
                    // handle already handled, so a box that stays open over several ticks is
                    // answered only once.
                    if (box.Modal && replies.ContainsKey(box.Text) && answered.Add(box.Handle))
                    {
                        seen.Add(box.Text);
                        replies[box.Text](box);
                        // The modal loop sees the answer only once a message reaches it.
                        box.BeginInvoke((Action)(() => { }));
                    }
                }
            };
            // The timer starts before any form opens, so a box shown while the form loads, such as
            // XML Error, is answered too.
            answerer.Start();
        }

        public void Dispose()
        {
            answerer.Stop();
            // Closing the form would end the test host: its FormClosing calls ExitProcess.
            form?.Hide();
        }

        void Open()
        {
            // Show rather than ShowDialog keeps control with the test. DoEvents then processes the
            // messages queued while the form was shown.
            form = new CreateLibrary();
            form.Show();
            Application.DoEvents();
        }

        void Reply(string caption, string button)
        {
            replies[caption] = box => Press(box, button);
        }

        static void Press(Control parent, string text)
        {
            // Single throws when no button, or more than one, has this text, which fails the test.
            parent.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();
        }

        T Get<T>(string name) where T : Control
        {
            // Find with searchAllChildren set to true also looks inside nested containers. Single
            // requires exactly one control with that name.
            return (T)form.Controls.Find(name, true).Single();
        }

        string Location() { return Get<TextBox>("txtLocation").Text; }
        string Status() { return Get<StatusStrip>("statusStrip1").Items["lblStatus"].Text; }
        /// <summary>
        /// PerformClick runs the handler at once. If the handler opens a box, the call returns only
        /// after the timer has answered it.
        /// </summary>
        void Click(string name) { Get<Button>(name).PerformClick(); }

        static bool Pump(Func<bool> done, int milliseconds)
        {
            // Messages are processed in 5 ms steps until done holds or the deadline passes. done
            // is then checked once more, so a condition met at the last moment still counts. For
            // example, 300 ms with done always false runs about 60 rounds and returns false.
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>
        /// Waits up to 30 seconds.
        /// </summary>
        static void PumpUntil(Func<bool> done) { Assert.True(Pump(done, 30000), "timed out"); }
        /// <summary>
        /// Lets queued work run for a fixed time, so a test can show that nothing changed.
        /// </summary>
        static void PumpFor(int milliseconds) { Pump(() => false, milliseconds); }

        /// <summary>Tracks written so far; the writer keeps the file open while it scans.</summary>
        static int TracksWritten()
        {
            // FileShare.ReadWrite is needed because the writer still holds the file open; without
            // it, opening the file would fail.
            using (var stream = new FileStream(LibraryFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                string text = new StreamReader(stream).ReadToEnd();
                // Counts tags by how much the text shrinks when every "<Track>" is removed. Two
                // tracks remove 14 characters, and 14 / 7 = 2. This works on a half-written file
                // that XML parsing would reject.
                return (text.Length - text.Replace("<Track>", "").Length) / "<Track>".Length;
            }
        }

        void RecallMusicFolder()
        {
            // The library file holds only the music path, so the opened form recalls Music as its
            // location.
            File.WriteAllText(LibraryFile, "<MPlayer><MusicLibraryPath>" + Music + "</MusicLibraryPath></MPlayer>");
            Open();
        }

        void StartGenerate()
        {
            // Answers are registered before the click, because the timer only answers captions
            // already in replies.
            Reply("Library Deletion", "Yes");
            Reply("Library Database", "OK");
            Click("btnGenerateLibrary");
        }

        [Fact]
        public void StartOpensTheReadyWindow()
        {
            Open();
            Assert.Equal("Setup M-Player Library", form.Text);
            Assert.NotNull(form.Icon);
            Assert.Equal("Status: Ready", Status());
            Assert.False(Get<Button>("btnPause").Enabled);
            Assert.False(Get<Button>("btnStop").Enabled);
        }

        [Fact]
        public void RecallShowsTheSavedLocationOrNothingOrTheXmlError()
        {
            // There are two MusicLibraryPath elements, and the first is empty; the recalled
            // location is the non-empty one.
            File.WriteAllText(LibraryFile, "<MPlayer><MusicLibraryPath></MusicLibraryPath><MusicLibraryPath>" + Music + "</MusicLibraryPath></MPlayer>");
            Open();
            Assert.Equal(Music, Location());
            form.Hide();

            File.Delete(LibraryFile);
            Open();
            Assert.Equal("", Location());
            form.Hide();

            // The unclosed element makes the XML invalid. The test expects an XML Error box and an
            // empty location.
            File.WriteAllText(LibraryFile, "<MPlayer><MusicLibraryPath>");
            Reply("XML Error", "OK");
            Open();
            Assert.Equal(new[] { "XML Error" }, seen);
            Assert.Equal("", Location());
        }

        [Fact]
        public void BrowseTakesTheChosenFolderAndCancelKeepsIt()
        {
            // The first folder under the tree's root is the user's own, "Personal".
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            replies["Browse For Folder"] = dialog =>
            {
                var tree = dialog.Controls.OfType<TreeView>().Single();
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Press(dialog, "OK");
            };
            Open();
            Click("btnBrowse");
            Assert.Equal(home, Location());

            replies["Browse For Folder"] = dialog =>
            {
                var tree = dialog.Controls.OfType<TreeView>().Single();
                tree.SelectedNode = tree.Nodes[0];
                Press(dialog, "Cancel");
            };
            Click("btnBrowse");
            Assert.Equal(new[] { "Browse For Folder", "Browse For Folder" }, seen);
            Assert.Equal(home, Location());
        }

        [Fact]
        public void GenerateWritesEveryTrackWithItsOwnTags()
        {
            RecallMusicFolder();
            StartGenerate();
            // The Library Database box appears when generation ends, so its caption in seen marks
            // completion.
            PumpUntil(() => seen.Contains("Library Database"));
            Assert.Equal("Status: Library Generated!", Status());
            Assert.Equal(100, Get<ProgressBar>("ctrlPLibary").Value);
            Assert.Equal("Setup M-Player Library (100% Completed)", form.Text);
            var library = XDocument.Load(LibraryFile).Root;
            Assert.Equal(Music, (string)library.Element("MusicLibraryPath"));
            // Each Track becomes its child values joined by "|": artist, album, title and path.
            // The two .mp3 entries may be written in either order, so they are sorted before the
            // comparison.
            var tracks = library.Elements("Track").Select(t => string.Join("|", t.Elements().Select(e => e.Value))).ToList();
            // Every .mp3 first, from the folder and its subfolder, then the .wma. A tag of one
            // character is "Unknown"; "đ" is dropped. broken.mp3, which the player cannot open,
            // is left out.
            Assert.Equal(new[]
            {
                "Alpha Artist|First Album|Opening Song|" + Path.Combine(Music, "one.mp3"),
                "Beta Band|Unknown|Second Song|" + Path.Combine(Music, "sub", "two.mp3"),
            }, tracks.Take(2).OrderBy(t => t));
            Assert.Equal(new[] { "Gamma Group|Third Album|Closing Song|" + Path.Combine(Music, "a.wma") }, tracks.Skip(2));
        }

        [Fact]
        public void GenerateNeedsAnExistingLocationAndNoChangesNothing()
        {
            Reply("Library Location", "OK");
            Open();
            Click("btnGenerateLibrary");
            // With no location, generating shows only the Library Location box and creates no
            // file.
            Assert.Equal(new[] { "Library Location" }, seen);
            Assert.False(File.Exists(LibraryFile));
            form.Hide();

            // The saved location's folder is gone.
            string gone = "<MPlayer><MusicLibraryPath>" + Path.Combine(Music, "gone") + "</MusicLibraryPath></MPlayer>";
            File.WriteAllText(LibraryFile, gone);
            Open();
            Reply("Library Deletion", "Yes");
            Click("btnGenerateLibrary");
            // Library Deletion was never shown: the missing folder is caught before the user is
            // asked, the file keeps its text and the button stays enabled.
            Assert.Equal(new[] { "Library Location", "Library Location" }, seen);
            Assert.Equal(gone, File.ReadAllText(LibraryFile));
            Assert.True(Get<Button>("btnGenerateLibrary").Enabled);
            form.Hide();

            RecallMusicFolder();
            string before = File.ReadAllText(LibraryFile);
            // Answering No must leave the file, the status and the buttons as they were.
            Reply("Library Deletion", "No");
            Click("btnGenerateLibrary");
            // Gives any scan that might have started 300 ms to touch the file.
            PumpFor(300);
            Assert.Equal(before, File.ReadAllText(LibraryFile));
            Assert.Equal("Status: Ready", Status());
            Assert.True(Get<Button>("btnBrowse").Enabled);
        }

        [Fact]
        public void PauseHoldsTheScanAndResumeFinishesIt()
        {
            RecallMusicFolder();
            StartGenerate();
            PumpUntil(() => TracksWritten() >= 1);
            Click("btnPause");
            int written = TracksWritten();
            // One or two tracks: one more can be written between the wait ending and the pause
            // taking hold.
            Assert.InRange(written, 1, 2);
            PumpFor(500);
            // No track is added while the scan is paused for 500 ms.
            Assert.Equal(written, TracksWritten());
            Assert.Equal("Status: Paused", Status());
            Assert.Equal("Resume", Get<Button>("btnPause").Text);

            // The second click on the same button, now labelled Resume, continues the scan.
            Click("btnPause");
            PumpUntil(() => seen.Contains("Library Database"));
            // There are three tracks because broken.mp3 is left out.
            Assert.Equal(3, XDocument.Load(LibraryFile).Root.Elements("Track").Count());
        }

        [Fact]
        public void StopEmptiesTheLibraryAndGenerateStartsAgainFromTheFirstFile()
        {
            RecallMusicFolder();
            Reply("Library Creation", "Yes");
            StartGenerate();
            PumpUntil(() => TracksWritten() >= 1);
            Click("btnStop");
            PumpFor(300);
            // Stop leaves the library file empty rather than removing it.
            Assert.Equal("", File.ReadAllText(LibraryFile));
            Assert.Equal("Status: Stopped", Status());
            Assert.True(Get<Button>("btnBrowse").Enabled);
            Assert.True(Get<Button>("btnGenerateLibrary").Enabled);

            // Library Deletion is still answered Yes from StartGenerate, so this run needs no new
            // replies.
            Click("btnGenerateLibrary");
            PumpUntil(() => seen.Contains("Library Database"));
            var files = XDocument.Load(LibraryFile).Root.Elements("Track").Select(t => (string)t.Element("TrackFile"));
            Assert.Equal(3, files.Count());
            // The first track written is an .mp3, which shows the second run began again from the
            // first file and did not continue where it had stopped.
            Assert.EndsWith(".mp3", files.First());
        }
    }
}
