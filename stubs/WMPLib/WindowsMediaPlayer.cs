// Stand-in for Windows Media Player's ActiveX control (AxWMPLib, WMPLib), which is a Windows host
// component and cannot run here. It has only the members that CreateLibrary calls and plays no
// sound: play() opens the file and reads its own tags with TagLibSharp (ID3 in .mp3, the ASF
// attributes in .wma), after which playState is wmppsPlaying; a file it cannot open never plays
// and is counted in its error list.
using System;
using System.Windows.Forms;
using WMPLib;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined,
        wmppsStopped,
        wmppsPlaying
    }

    public interface IWMPMedia
    {
        string sourceURL { get; }
        string getItemInfo(string bstrItemName);
    }

    public interface IWMPSettings
    {
        bool mute { get; set; }
    }

    public interface IWMPControls
    {
        void play();
        void stop();
    }

    public interface IWMPError
    {
        int errorCount { get; }
    }

    /// <summary>
    /// The media that a URL names; its tags are known once the player has opened the file.
    /// </summary>
    class WMPMedia : IWMPMedia
    {
        private TagLib.Tag tag = null;

        public WMPMedia(string url)
        {
            sourceURL = url;
        }

        public string sourceURL { get; private set; }

        public void Open()
        {
            using (TagLib.File file = TagLib.File.Create(sourceURL))
            {
                tag = file.Tag;
            }
        }

        public string getItemInfo(string bstrItemName)
        {
            string value = null;
            if (tag != null)
            {
                switch (bstrItemName)
                {
                    case "Title": value = tag.Title; break;
                    case "Artist": value = tag.JoinedPerformers; break;
                    case "Album": value = tag.Album; break;
                }
            }
            return value ?? "";
        }
    }
}

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control, IWMPSettings, IWMPControls, IWMPError
    {
        private WMPMedia media = null;
        private int errors = 0;

        public IWMPSettings settings { get { return this; } }
        public IWMPControls Ctlcontrols { get { return this; } }
        public IWMPMedia currentMedia { get { return media; } }
        public IWMPError Error { get { return this; } }
        public WMPPlayState playState { get; private set; }

        bool IWMPSettings.mute { get; set; }
        int IWMPError.errorCount { get { return errors; } }

        public string URL
        {
            get { return media == null ? "" : media.sourceURL; }
            set
            {
                media = new WMPMedia(value);
                playState = WMPPlayState.wmppsStopped;
            }
        }

        void IWMPControls.play()
        {
            try
            {
                media.Open();
                playState = WMPPlayState.wmppsPlaying;
            }
            catch (Exception)
            {
                // As the player does with a file it cannot open: it never starts playing.
                playState = WMPPlayState.wmppsStopped;
                errors++;
            }
        }

        void IWMPControls.stop()
        {
            playState = WMPPlayState.wmppsStopped;
        }

        public void close()
        {
            media = null;
            playState = WMPPlayState.wmppsUndefined;
        }
    }
}
