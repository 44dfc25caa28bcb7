/*
 * Process-wide static state shared by the form: the app data folder, the library XML file path,
 * the chosen library path, the pause flag and the current track index. Because all fields are
 * static, every form instance reads and writes the same values.
 */
using System;

namespace CreateMPlayerLibrary
{
    class MusicLibrarySettings
    {
        /// <summary>
        /// Ends in a backslash so appending Library.xml below forms the full file path.
        /// </summary>
        private static String strApplicationDataFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\M-Player\\";
        private static String sXMLFile = strApplicationDataFolder + "Library.xml";
        /// <summary>
        /// Null until a path is browsed for, read from the library file, or set when generation
        /// starts.
        /// </summary>
        private static String libraryPath = null;
        private static Boolean pauseValue = false;
        /// <summary>
        /// Index into the form's file list; equal to the list length once every file is done.
        /// </summary>
        private static int trackNumber = 0;

        public static String GetApplicationDataLocation()
        {
            return strApplicationDataFolder;
        }
        public static Boolean GetPauseValue()
        {
            return pauseValue;
        }
        public static String GetLibraryPath()
        {
            return libraryPath;
        }
        public static int GetCurrentTrackNumber()
        {
            return trackNumber;
        }
        public static String GetXMLFile()
        {
            return sXMLFile;
        }
        public static void SetTrackNumber(int value)
        {
            trackNumber = value;
        }
        public static void SetLibraryPath(String value)
        {
            libraryPath = value;
        }
        public static void SetPauseValue(Boolean value)
        {
            pauseValue = value;
        }
    }
}
