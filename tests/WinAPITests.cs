/*
 * Calls WinAPI window functions on two WinForms windows and TerminateProcess on a started sleep
 * process, checking each return value.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonLIB;
using Xunit;

namespace Tests
{
    [Collection("Windows Forms")]
    public class WinAPITests
    {
        [Fact]
        public void WindowAndProcessCalls()
        {
            using (Form first = new Form())
            using (Form second = new Form())
            {
                HandleRef window = new HandleRef(first, first.Handle);
                const int GWL_STYLE = -16;

                // SetWindowLong returns the previous style, so the second call must give back the
                // WS_SYSMENU set by the first.
                Assert.Equal(IntPtr.Zero, WinAPI.SetWindowLong(window, GWL_STYLE, WinAPI.WS_SYSMENU));
                Assert.Equal((IntPtr)WinAPI.WS_SYSMENU, WinAPI.SetWindowLong(window, GWL_STYLE, WinAPI.WS_SYSMENU | 1));
                Assert.Equal(WinAPI.WS_SYSMENU | 1, WinAPI.GetWindowLong(window, GWL_STYLE));
                // Only one window can hold the update lock: locking a second one fails with 0
                // until a call with 0 releases the first.
                Assert.NotEqual(0, WinAPI.LockWindowUpdate((int)first.Handle));
                Assert.Equal(0, WinAPI.LockWindowUpdate((int)second.Handle));
                Assert.NotEqual(0, WinAPI.LockWindowUpdate(0));
                Assert.NotEqual(0, WinAPI.LockWindowUpdate((int)second.Handle));
                Assert.NotEqual(0, WinAPI.LockWindowUpdate(0));
                Assert.True(WinAPI.AnimateWindow(first.Handle, 200, WinAPI.AW_BLEND | WinAPI.AW_ACTIVATE));
            }

            using (Process sleep = Process.Start("sleep", "30"))
            {
                // The HandleRef wraps the process id; exit code 1 is requested, and the process
                // must end within five seconds.
                Assert.NotEqual(0, WinAPI.TerminateProcess(new HandleRef(sleep, (IntPtr)sleep.Id), 1));
                Assert.True(sleep.WaitForExit(5000));
            }
        }
    }
}
