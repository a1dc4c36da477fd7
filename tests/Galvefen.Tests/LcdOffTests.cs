/*
 * Runs LcdOff.exe as a real process and steers it through its registry settings under
 * GALVEFEN\Touch and through cursor moves made with xdotool. Results are read from MainBoard's LCD
 * status and from whether a visible window named DisplayBlockScreenForm exists. Run gives each
 * test a fresh process and always ends it afterwards. The timings bracket the configured minutes
 * with waits on both sides.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Galvefen.Tests
{
    /// <summary>
    /// LcdOff.exe as a process on the X display; the cursor is moved with xdotool.
    /// </summary>
    public class LcdOffTests : BoardTest
    {
        /// <summary>
        /// Standard output is read to its end before WaitForExit, so a full pipe cannot keep
        /// xdotool from exiting.
        /// </summary>
        static string Xdotool(string args)
        {
            var start = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var xdotool = Process.Start(start))
            {
                string output = xdotool.StandardOutput.ReadToEnd();
                xdotool.WaitForExit();
                return output.Trim();
            }
        }

        static bool BlockFormShown()
        {
            // Empty output means that no visible window matched the name.
            return Xdotool("search --onlyvisible --name DisplayBlockScreenForm") != "";
        }

        static void Settings(int useLcdOff, int lcdOffTime)
        {
            RegistryTool.SaveConfig("GALVEFEN", "Touch", "UseLcdOff", useLcdOff);
            RegistryTool.SaveConfig("GALVEFEN", "Touch", "LcdOffTime", lcdOffTime);
        }

        static void Run(Action<Process> test)
        {
            // The cursor starts at a known point, so the later move to 200,200 is seen as
            // movement.
            Xdotool("mousemove 100 100");
            Process lcdOff = StartLcdOff();
            try
            {
                test(lcdOff);
            }
            finally
            {
                // The process is killed if it is still running and then awaited, so no LcdOff is
                // left for the next test to count.
                if (!lcdOff.HasExited)
                    lcdOff.Kill();
                lcdOff.WaitForExit();
            }
        }

        [Fact]
        public void ASecondInstanceEndsAtOnceWhileOneRuns()
        {
            Settings(1, 10);
            Run(first =>
            {
                // The first instance must still be running after 3 s before the second one starts;
                // otherwise the second exiting would prove nothing.
                Assert.False(first.WaitForExit(3000));
                using (Process second = StartLcdOff())
                    Assert.True(second.WaitForExit(5000));
                Assert.False(first.HasExited);
            });
        }

        [Fact]
        public void ItEndsAtOnceUnlessEnabled()
        {
            Settings(0, 10);
            // With UseLcdOff at 0, the program exits within 5 s without waiting for the cursor.
            Run(lcdOff => Assert.True(lcdOff.WaitForExit(5000)));
        }

        [Fact]
        public void AStillCursorTurnsTheLcdOffAfterTheMinutesAndAMoveTurnsItOn()
        {
            Settings(1, 1);
            Run(lcdOff =>
            {
                // With one minute set, the LCD must stay on for the first 45 s and go off, with
                // the block form shown, within the next 45 s, which brackets 60 s.
                Assert.False(WaitFor(() => MainBoard.GetLCDPowerOnOffStatus() == 0, 45));
                Assert.True(WaitFor(() => MainBoard.GetLCDPowerOnOffStatus() == 0 && BlockFormShown(), 45));

                Xdotool("mousemove 200 200");
                // A cursor move turns the LCD back on and removes the form, while the program
                // keeps running.
                Assert.True(WaitFor(() => MainBoard.GetLCDPowerOnOffStatus() == 1 && !BlockFormShown(), 5));
                Assert.False(lcdOff.HasExited);
            });
        }

        [Fact]
        public void ANewTimeStartsTheCountAgainAndDisablingEndsIt()
        {
            Settings(1, 10);
            Run(lcdOff =>
            {
                System.Threading.Thread.Sleep(3000);
                Settings(1, 1);
                // Read again within 35 s, the one minute counts from then, not from the start.
                Assert.False(WaitFor(() => MainBoard.GetLCDPowerOnOffStatus() == 0, 72));
                // By 122 s after the restart, the count from the new time has ended and the LCD is
                // off.
                Assert.True(WaitFor(() => MainBoard.GetLCDPowerOnOffStatus() == 0, 50));

                // Once disabled, the cursor move wakes the program, and it must exit within 40 s.
                Settings(0, 1);
                Xdotool("mousemove 200 200");
                Assert.True(lcdOff.WaitForExit(40000));
            });
        }
    }
}
