/*
 * A form that scans a chosen folder tree for .mp3 and .wma files and writes their artist, album,
 * title and path into an XML library file. Generate truncates the file, collects the paths, writes
 * the opening elements and starts a timer; each timer tick then advances one step through the
 * files with a hidden, muted media player. The current file index and pause flag live in
 * MusicLibrarySettings, shared by the tick, Pause and Stop handlers. On load, the form reads the
 * library path back from an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AxWMPLib;
using WMPLib;

namespace CreateMPlayerLibrary
{
    public partial class CreateLibrary : Form
    {
        // Application -> Setup M-Player Library
        XmlWriter libraryWriter = null;
        /// <summary>
        /// Used only while reading the saved library path on load.
        /// </summary>
        XmlReader libraryReader = null;
        /// <summary>
        /// Null between files; non-null means the current file has been handed to the player and
        /// the tick is waiting for it to play or fail.
        /// </summary>
        AxWindowsMediaPlayer libraryPlayer = null;
        /// <summary>
        /// Taken from the player right after play starts, and used to read the tags once the player
        /// reports Playing.
        /// </summary>
        IWMPMedia libraryMediaInfo = null;
        /// <summary>
        /// MP3 paths first, then WMA paths; the shared track number indexes into this array.
        /// </summary>
        string[] allFiles = null;
        string[] mp3Files = null;
        string[] wmaFiles = null;

        /// <summary>
        /// Ends the whole process at once, with no further form or timer shutdown.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern void ExitProcess(int result);

        public CreateLibrary()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Method is used to start the library generation from start
        /// </summary>
        public void StartLibraryGeneration()
        {
            // Creating the folder does nothing if it already exists, so the truncation below
            // always has a folder to write to.
            Directory.CreateDirectory(MusicLibrarySettings.GetApplicationDataLocation());
            // The old library is emptied before anything else, so a run that fails part way leaves
            // no stale tracks.
            File.WriteAllText(MusicLibrarySettings.GetXMLFile(), "");
            #region Load Music Files
            if (txtLocation.Text.Length > 0)
            {
                MusicLibrarySettings.SetLibraryPath(txtLocation.Text);
                // Restarting at index 0 makes the first tick begin with the first file.
                MusicLibrarySettings.SetTrackNumber(0);

                // Read files from the location
                mp3Files = Directory.GetFiles(MusicLibrarySettings.GetLibraryPath(), "*.mp3", SearchOption.AllDirectories);
                wmaFiles = Directory.GetFiles(MusicLibrarySettings.GetLibraryPath(), "*.wma", SearchOption.AllDirectories);
                int totalSongs = mp3Files.Length + wmaFiles.Length;
                // Array.Resize creates the array when allFiles is still null; with 5 MP3s and 2
                // WMAs it gets length 7, MP3s at 0 to 4 and WMAs at 5 and 6.
                Array.Resize(ref allFiles, totalSongs);
                mp3Files.CopyTo(allFiles, 0);
                wmaFiles.CopyTo(allFiles, mp3Files.Length);
                lblStatus.Text = "Status: Adding " + Convert.ToString(totalSongs) + " Files to the library";
                // Blocks the UI thread for one second before the status text can be repainted by
                // later ticks.
                Thread.Sleep(1000);

                // initialize xml settings
                XmlWriterSettings wSettings = new XmlWriterSettings();
                wSettings.Indent = true;
                wSettings.CheckCharacters = true;
                // Fragment conformance lets the writer start without an XML declaration.
                wSettings.ConformanceLevel = ConformanceLevel.Fragment;

                // create xml writer and write to the file
                libraryWriter = XmlWriter.Create(MusicLibrarySettings.GetXMLFile(), wSettings);
                // MPlayer is left open here; tracks are appended inside it by the ticks, and the
                // final tick closes it.
                libraryWriter.WriteStartElement("MPlayer");
                libraryWriter.WriteStartElement("MusicLibraryPath");
                libraryWriter.WriteString(txtLocation.Text);
                libraryWriter.WriteEndElement();

                // update Progress bar
                ctrlPLibary.Style = ProgressBarStyle.Blocks;
                ctrlPLibary.Value = 0;
                // Progress runs 0 to 100 as a percentage, computed on each tick.
                ctrlPLibary.Maximum = 100;

                // start generation timer
                CreateMusicLibrary.Enabled = true;
                CreateMusicLibrary.Start();
            }
            #endregion
        }

        /// <summary>
        /// Method is used to fetch the library location
        /// </summary>
        public void GetLibraryLocation()
        {
            // check if the file exists
            if (File.Exists(MusicLibrarySettings.GetXMLFile()) && new FileInfo(MusicLibrarySettings.GetXMLFile()).Length > 0)
            {
                #region Load File
                try
                {
                    // Scans the file for the first MusicLibraryPath element with non-empty text;
                    // empty ones are passed over and scanning continues.
                    libraryReader = XmlReader.Create(MusicLibrarySettings.GetXMLFile());

                    while (libraryReader.Read())
                    {
                        if (libraryReader.NodeType == XmlNodeType.Element)
                        {
                            if (libraryReader.LocalName.Equals("MusicLibraryPath"))
                            {
                                // ReadString returns the element's text content and moves the
                                // reader past it.
                                string nodeValue = libraryReader.ReadString();
                                if (nodeValue.Length > 0)
                                {
                                    MusicLibrarySettings.SetLibraryPath(nodeValue);
                                    txtLocation.Text = MusicLibrarySettings.GetLibraryPath();
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (XmlException ex)
                {
                    // A malformed file is reported, but the path box keeps whatever was read
                    // before the error, usually nothing.
                    MessageBox.Show(ex.Message, "XML Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The reader is closed on success, break and XML error alike.
                    libraryReader.Close();
                }
                #endregion
            }
            else
            {
                // With no library file, or the empty one that Stop leaves, path and box are cleared,
                // so Generate asks the user to browse first.
                MusicLibrarySettings.SetLibraryPath(null);
                txtLocation.Text = null;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // show folder dialog
            browseLibrary.SelectedPath = txtLocation.Text;
            // The dialog opens at the folder already in the box, if any.
            if (browseLibrary.ShowDialog() == DialogResult.OK)
            {
                // check if the path is not null
                if (browseLibrary.SelectedPath.Length > 0)
                {
                    txtLocation.Text = browseLibrary.SelectedPath;
                    MusicLibrarySettings.SetLibraryPath(txtLocation.Text);
                }
            }
        }

        /// <summary>
        /// One step per tick. With no player, create one for the current file and start it. Once it
        /// reports Playing, read its tags, write a &lt;Track&gt;, dispose it and advance the index;
        /// the next tick then starts the next file. When the index equals allFiles.Length, close
        /// &lt;MPlayer&gt; and stop the timer. A file the player reports an error for is skipped
        /// without a &lt;Track&gt;. While paused the tick does nothing, leaving any player in place.
        /// </summary>
        private void CreateMusicLibrary_Tick(object sender, EventArgs e)
        {
            // While paused the whole tick is skipped, including the progress update.
            if (!MusicLibrarySettings.GetPauseValue())
            {
                // Integer percentage of files done: with 3 of 8 finished it is 300 / 8 = 37; with
                // no files it is 100, and the index 0 equals length 0, so the library is closed on
                // the first tick.
                int currentProgress = allFiles.Length > 0 ? (MusicLibrarySettings.GetCurrentTrackNumber() * 100) / allFiles.Length : 100;
                ctrlPLibary.Value = currentProgress;
                this.Text = "Setup M-Player Library (" + currentProgress + "% Completed)";
                try
                {
                    // The index reaches allFiles.Length only after the last file has been written
                    // or skipped.
                    if (MusicLibrarySettings.GetCurrentTrackNumber() != allFiles.Length) // if not last file
                    {
                        if (libraryPlayer != null)
                        {
                            // Tags are read only once the player reports Playing; any other state
                            // without an error leaves everything as is for the next tick to check
                            // again.
                            if (libraryPlayer.playState == WMPPlayState.wmppsPlaying)
                            {
                                string musicLocation = allFiles[MusicLibrarySettings.GetCurrentTrackNumber()];
                                string musicTitle = libraryMediaInfo.getItemInfo("Title").Trim();
                                string musicArtist = libraryMediaInfo.getItemInfo("Artist").Trim();
                                string musicAlbum = libraryMediaInfo.getItemInfo("Album").Trim();
                                // NUL characters, control character 7 and the letter đ are
                                // stripped from artist, album and title before they are written.
                                musicArtist = musicArtist.Replace("\0", "");
                                musicArtist = musicArtist.Replace(Convert.ToString(Convert.ToChar(7)), "");
                                musicArtist = musicArtist.Replace("đ", "");
                                musicAlbum = musicAlbum.Replace("\0", "");
                                musicAlbum = musicAlbum.Replace(Convert.ToString(Convert.ToChar(7)), "");
                                musicAlbum = musicAlbum.Replace("đ", "");
                                musicTitle = musicTitle.Replace("\0", "");
                                musicTitle = musicTitle.Replace(Convert.ToString(Convert.ToChar(7)), "");
                                musicTitle = musicTitle.Replace("đ", "");
                                lblStatus.Text = "Adding: " + libraryMediaInfo.sourceURL;
                                libraryWriter.WriteStartElement("Track"); // <Track>
                                libraryWriter.WriteStartElement("TrackArtist");
                                // Fields of one character or none are written as Unknown, so "A"
                                // becomes Unknown as well as an empty tag.
                                if (musicArtist.Length > 1)
                                {
                                    libraryWriter.WriteString(musicArtist);
                                }
                                else
                                {
                                    libraryWriter.WriteString("Unknown");
                                }
                                libraryWriter.WriteEndElement();
                                libraryWriter.WriteStartElement("TrackAlbum");
                                if (musicAlbum.Length > 1)
                                {
                                    libraryWriter.WriteString(musicAlbum);
                                }
                                else
                                {
                                    libraryWriter.WriteString("Unknown");
                                }
                                libraryWriter.WriteEndElement();
                                libraryWriter.WriteStartElement("TrackTitle");
                                if (musicTitle.Length > 1)
                                {
                                    libraryWriter.WriteString(musicTitle);
                                }
                                else
                                {
                                    libraryWriter.WriteString("Unknown");
                                }
                                libraryWriter.WriteEndElement();
                                libraryWriter.WriteStartElement("TrackFile");
                                // The path comes from allFiles, not from the player's sourceURL.
                                libraryWriter.WriteString(musicLocation);
                                libraryWriter.WriteEndElement();
                                libraryWriter.WriteEndElement(); // </Track>
                                // Flushing after each track keeps every finished Track in the file
                                // even if the run is stopped or the process exits.
                                libraryWriter.Flush();
                                libraryPlayer.Ctlcontrols.stop();
                                libraryPlayer.Dispose();
                                libraryPlayer = null;
                                // Advancing only after the player is disposed and nulled means the
                                // next tick takes the create branch for the next file.
                                MusicLibrarySettings.SetTrackNumber(MusicLibrarySettings.GetCurrentTrackNumber() + 1);
                            }
                            else if (libraryPlayer.Error.errorCount > 0)
                            {
                                // The player cannot open this file, so it never plays: skip it.
                                libraryPlayer.Dispose();
                                libraryPlayer = null;
                                // No Track is written for this file; its index still advances so
                                // progress keeps moving.
                                MusicLibrarySettings.SetTrackNumber(MusicLibrarySettings.GetCurrentTrackNumber() + 1);
                            }
                        }
                        else
                        {
                            libraryPlayer = new AxWindowsMediaPlayer();
                            // The player is never added to the form; CreateControl makes the
                            // ActiveX control usable before its settings and URL are set.
                            libraryPlayer.CreateControl();
                            // Muted so the files are not heard while they are briefly played for
                            // their tags.
                            libraryPlayer.settings.mute = true;
                            libraryPlayer.URL = allFiles[MusicLibrarySettings.GetCurrentTrackNumber()];
                            libraryPlayer.Ctlcontrols.play();
                            libraryMediaInfo = libraryPlayer.currentMedia;
                        }
                    }
                    else
                    {
                        // Closes the MPlayer element opened in StartLibraryGeneration, completing
                        // the document.
                        libraryWriter.WriteEndElement(); // </MPlayer>
                        libraryWriter.Flush();
                        libraryWriter.Close();
                        lblStatus.Text = "Status: Library Generated!";
                        ctrlPLibary.Style = ProgressBarStyle.Blocks;
                        ctrlPLibary.Value = 100;
                        btnBrowse.Enabled = true;
                        txtLocation.Enabled = true;
                        btnPause.Enabled = false;
                        btnStop.Enabled = false;
                        btnGenerateLibrary.Enabled = true;
                        // Stopping the timer here ends the ticks, so the closing branch runs only
                        // once per run.
                        CreateMusicLibrary.Enabled = false;
                        CreateMusicLibrary.Stop();
                        MessageBox.Show("Your library file can be found in the directory: " + MusicLibrarySettings.GetApplicationDataLocation(), "Library Database", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                }
            }
        }

        private void btnGenerateLibrary_Click(object sender, EventArgs e)
        {
            // Both checks must pass: an empty box or a folder that no longer exists shows the
            // error instead.
            if (txtLocation.Text.Length > 0 && Directory.Exists(txtLocation.Text))
            {
                // show confirmation dialog
                DialogResult cResult = MessageBox.Show("Do you really want to reset your library?", "Library Deletion", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (cResult == DialogResult.Yes)
                {
                    // Inputs are locked for the run; the final tick and Stop unlock them again.
                    btnBrowse.Enabled = false;
                    txtLocation.Enabled = false;
                    btnGenerateLibrary.Enabled = false;
                    btnStop.Enabled = true;
                    btnPause.Enabled = true;
                    // start library import
                    StartLibraryGeneration();
                }
            }
            else
            {
                MessageBox.Show("Please browse for a library location!", "Library Location", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CreateLibrary_Load(object sender, EventArgs e)
        {
            // get existing library configruation options
            GetLibraryLocation();
        }

        private void CreateLibrary_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any generation in progress ends with the process; tracks flushed so far stay in the
            // file, but MPlayer is not closed.
            ExitProcess(0);
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            // The button caption doubles as the pause state: Pause means running, Resume means
            // paused.
            if (btnPause.Text.Equals("Pause"))
            {
                MusicLibrarySettings.SetPauseValue(true);
                lblStatus.Text = "Status: Paused";
                btnPause.Text = "Resume";
            }
            else
            {
                MusicLibrarySettings.SetPauseValue(false);
                // The status text still reads Paused until the next written track replaces it.
                btnPause.Text = "Pause";
            }
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // show confirmation dialog
            DialogResult cResult = MessageBox.Show("Do you really want to stop the library creation process?", "Library Creation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (cResult == DialogResult.Yes)
            {
                if (libraryPlayer != null)
                {
                    // Player and writer are released before the file is truncated below, so the
                    // empty write is not overwritten by a later flush.
                    libraryPlayer.close();
                    libraryPlayer.Dispose();
                    libraryPlayer = null;
                }
                if (libraryWriter != null)
                {
                    libraryWriter.Close();
                }
                CreateMusicLibrary.Enabled = false;
                CreateMusicLibrary.Stop();
                // An empty file makes GetLibraryLocation clear the path on the next load.
                File.WriteAllText(MusicLibrarySettings.GetXMLFile(), "");
                allFiles = null;
                mp3Files = null;
                wmaFiles = null;
                // Index and pause flag are reset so the next Generate starts from the first file
                // unpaused.
                MusicLibrarySettings.SetTrackNumber(0);
                MusicLibrarySettings.SetPauseValue(false);
                btnPause.Text = "Pause";
                libraryMediaInfo = null;
                lblStatus.Text = "Status: Stopped";
                ctrlPLibary.Style = ProgressBarStyle.Blocks;
                ctrlPLibary.Value = 0;
                btnBrowse.Enabled = true;
                btnGenerateLibrary.Enabled = true;
                txtLocation.Enabled = true;
                btnPause.Enabled = false;
                btnStop.Enabled = false;
            }
        }
    }
}
