/*
 * Checks MainBoard against the board file that BoardTest resets and against the list of running
 * processes. The auto screen-off tests copy LcdOff.exe and the files it loads into /Tools, call
 * SetAutoLcdControl, and count LcdOff processes through ToolHelp. The other tests read back LCD
 * power, the backlight split, the MAC address and the image date.
 */
using System;
using System.IO;
using Xunit;

namespace Galvefen.Tests
{
    public class MainBoardTests : BoardTest
    {
        /// <summary>
        /// Puts the program where SetAutoLcdControl starts it, \Tools\LcdOff.exe, for the test.
        /// </summary>
        static void WithToolsCopy(Action test)
        {
            // The folder is removed afterwards only if this test created it.
            bool made = !Directory.Exists("/Tools");
            Directory.CreateDirectory("/Tools");
            try
            {
                // LcdOff.exe is copied with the library, configuration file and native library it
                // loads beside it, and existing copies are overwritten.
                foreach (string name in new[] { "LcdOff.exe", "Galvefen.dll", "Galvefen.dll.config", "libcoredll.so" })
                    File.Copy(Path.Combine(Output, name), Path.Combine("/Tools", name), true);
                test();
            }
            finally
            {
                if (made)
                    Directory.Delete("/Tools", true);
                // The call in finally runs even after a failure, and it is expected to end any
                // LcdOff the test started, because the count must reach 0 at the end.
                MainBoard.SetAutoLcdControl(false, 1);
            }
        }

        [Fact]
        public void AutoLcdControlSavesClampedTimeEndsLcdOffAndStartsItAgain()
        {
            RegistryTool.SaveConfig("GALVEFEN", "Touch", "UseLcdOff", 1);
            RegistryTool.SaveConfig("GALVEFEN", "Touch", "LcdOffTime", 10);
            // A running LcdOff with the old settings must still be alive after 3 s, so that its
            // exit below is caused by SetAutoLcdControl.
            var running = StartLcdOff();
            Assert.False(running.WaitForExit(3000));

            WithToolsCopy(() =>
            {
                // 20000 minutes is stored as 9999; the old process exits within 5 s, and exactly
                // one new instance is then counted.
                MainBoard.SetAutoLcdControl(true, 20000);

                Assert.True(running.WaitForExit(5000));
                bool active;
                int minute;
                MainBoard.GetAutoLcdControl(out active, out minute);
                Assert.True(active);
                Assert.Equal(9999, minute);
                Assert.True(WaitFor(() => LcdOffCount() == 1));
            });
            Assert.True(WaitFor(() => LcdOffCount() == 0));
        }

        [Fact]
        public void AutoLcdControlStartsNothingBelowOneMinuteOrWhenInactive()
        {
            WithToolsCopy(() =>
            {
                // 0 minutes reads back as 1 while active stays true.
                MainBoard.SetAutoLcdControl(true, 0);
                bool active;
                int minute;
                MainBoard.GetAutoLcdControl(out active, out minute);
                Assert.True(active);
                Assert.Equal(1, minute);

                MainBoard.SetAutoLcdControl(false, 5);
                MainBoard.GetAutoLcdControl(out active, out minute);
                Assert.False(active);
                Assert.Equal(5, minute);
                // Neither of the two calls leaves an LcdOff counted within 3 s.
                Assert.False(WaitFor(() => LcdOffCount() > 0, 3));
            });
        }

        [Fact]
        public void LcdPowerOffAndOnReadBack()
        {
            MainBoard.LCDPowerOnOff(0);
            Assert.Equal(0u, MainBoard.GetLCDPowerOnOffStatus());
            MainBoard.LCDPowerOnOff(1);
            Assert.Equal(1u, MainBoard.GetLCDPowerOnOffStatus());
        }

        [Fact]
        public void BacklightSplitsFourHundredOverPositionsTwelveAndThirteen()
        {
            uint dim, bright;
            // 25 percent of 400 is 100 on position 13, and the other 300 goes on position 12.
            MainBoard.SetBacklightBrightness(25);
            IOControl.GetPwmPstn(12, out dim);
            IOControl.GetPwmPstn(13, out bright);
            Assert.Equal(300u, dim);
            Assert.Equal(100u, bright);

            // 150 gives the same split as 100: 0 and 400.
            MainBoard.SetBacklightBrightness(150);
            IOControl.GetPwmPstn(12, out dim);
            IOControl.GetPwmPstn(13, out bright);
            Assert.Equal(0u, dim);
            Assert.Equal(400u, bright);
        }

        [Fact]
        public void MacAddressReadsBackWhatWasSet()
        {
            // The leading 0x00 and the letter digits check that two-digit hex is written and
            // parsed back byte by byte.
            byte[] mac = { 0x00, 0x1A, 0x2B, 0xC3, 0x4D, 0xFE };
            byte[] read = new byte[6];
            Assert.True(MainBoard.SetMacAddress(mac));
            Assert.True(MainBoard.GetMacAddress(read));
            Assert.Equal(mac, read);
        }

        [Fact]
        public void ImageVersionDecodesAndPowerResetTurnsTheLcdBackOn()
        {
            // The stand-in gives the day it was built as the image's date.
            Assert.Equal(File.GetLastWriteTime(Path.Combine(Output, "libcoredll.so")).Date, MainBoard.GetImageVersion());

            MainBoard.LCDPowerOnOff(0);
            // PowerReset puts the LCD back on after it was turned off.
            MainBoard.PowerReset();
            Assert.Equal(1u, MainBoard.GetLCDPowerOnOffStatus());
            // Only checks that the call returns without throwing.
            MainBoard.DisplayUnderRunRecovery(257);
        }
    }
}
