/*
 * Starts the built program as its own Mono process and checks that asking its window to close ends
 * it with exit code zero. The nested WindowManager opens the X display, looks for a top-level
 * window with the given title by walking the root window's children from the top of the stacking
 * order down, and sends that window a WM_PROTOCOLS client message carrying WM_DELETE_WINDOW. The
 * test sends this request once a second, up to 30 times, because the window may not exist yet. If
 * the process is still running at the end, it is killed in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace CreateMPlayerLibrary.Tests
{
    public class CloseTests
    {
        [Fact]
        public void ClosingTheWindowEndsTheProgramWithExitCodeZero()
        {
            // The built program beside the tests, with its .config (the test host runs a copy of it).
            string program = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CreateMPlayerLibrary.exe");
            // The path is quoted so that a base directory containing spaces stays one argument.
            // UseShellExecute must be false for EnvironmentVariables to be applied to the child
            // process.
            var start = new ProcessStartInfo("mono", "\"" + program + "\"") { UseShellExecute = false };
            // MONO_IOMAP=all makes Mono resolve file paths without regard to case and accept
            // backslashes, as Windows does.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // A fresh, uniquely named config home means the program starts with no saved library
            // from an earlier run.
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(Path.GetTempPath(), "mplayer-close-" + Guid.NewGuid());
            using (var running = Process.Start(start))
            {
                try
                {
                    // Asked once a second until it ends: its window shows only after the program has started.
                    for (int tries = 0; tries < 30 && !running.HasExited; tries++)
                    {
                        // Close does nothing when no window has this title yet, so early tries
                        // before the window appears are harmless.
                        WindowManager.Close("Setup M-Player Library");
                        running.WaitForExit(1000);
                    }
                    // After 30 tries of about a second each, a process that is still alive means
                    // the close request never ended it.
                    Assert.True(running.HasExited, "the program is still running");
                    Assert.Equal(0, running.ExitCode);
                }
                finally
                {
                    // This only happens when an assertion threw before the program exited, so a
                    // hung program does not outlive the test.
                    if (!running.HasExited) running.Kill();
                }
            }
        }

        /// <summary>
        /// Sends a top-level window the close request that a window manager sends: the
        /// WM_DELETE_WINDOW client message. No window manager runs under Xvfb.
        /// </summary>
        static class WindowManager
        {
            /// <summary>
            /// Only the leading fields of Xlib's client-message event are declared. Size = 192 pads
            /// the struct to the length of Xlib's XEvent union, which XSendEvent copies in full.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Size = 192)]
            struct XClientMessageEvent
            {
                public int type;
                /// <summary>
                /// IntPtr is used for C long, pointer and XID fields, which are pointer-sized on
                /// 64-bit Linux, so the field offsets match Xlib's layout.
                /// </summary>
                public IntPtr serial;
                public int send_event;
                public IntPtr display;
                public IntPtr window;
                public IntPtr message_type;
                public int format;
                /// <summary>
                /// This is the first long of the message data. With format 32, the receiver reads
                /// the data as longs and finds the WM_DELETE_WINDOW atom here.
                /// </summary>
                public IntPtr data0;
            }

            const int ClientMessage = 33;

            [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
            [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
            [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
            [DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
            [DllImport("libX11.so.6")] static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
            [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
            [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XClientMessageEvent e);

            public static void Close(string title)
            {
                // A null name opens the display named by the DISPLAY environment variable.
                IntPtr display = XOpenDisplay(null);
                try
                {
                    IntPtr window = Find(display, title);
                    if (window == IntPtr.Zero)
                    {
                        return;
                    }
                    var e = new XClientMessageEvent
                    {
                        type = ClientMessage,
                        window = window,
                        message_type = XInternAtom(display, "WM_PROTOCOLS", false),
                        format = 32,
                        data0 = XInternAtom(display, "WM_DELETE_WINDOW", false),
                    };
                    // With propagate false and an empty event mask, the event goes to the client
                    // that created the window, which treats WM_DELETE_WINDOW as a request to
                    // close.
                    XSendEvent(display, window, false, IntPtr.Zero, ref e);
                }
                finally
                {
                    XCloseDisplay(display);
                }
            }

            static IntPtr Find(IntPtr display, string title)
            {
                // Only the root window's direct children are searched, so the title must belong to
                // a top-level window. The children pointer points to an array of count window IDs.
                XQueryTree(display, XDefaultRootWindow(display), out _, out _, out IntPtr children, out int count);
                // Topmost first: the test host's own hidden forms bear the same title, lower down.
                for (int i = count - 1; i >= 0; i--)
                {
                    // Each window ID is pointer-sized, so entry i is at offset i * IntPtr.Size.
                    IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                    // XFetchName returns zero for a window without a name, and such windows are
                    // skipped before any string is read.
                    if (XFetchName(display, window, out IntPtr name) != 0 && Marshal.PtrToStringAnsi(name) == title)
                    {
                        return window;
                    }
                }
                return IntPtr.Zero;
            }
        }
    }
}
