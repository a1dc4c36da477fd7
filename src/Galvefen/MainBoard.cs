/*
 * Each method in the upper part opens its own DeviceDriverAccess handle, sends one request through
 * LAST_CODE and DeviceIoControl, and closes the handle again. The MAC address is stored inside the
 * 64-byte record read and written over DSK1:, so setting it means reading that whole record,
 * changing it and writing it back. Backlight brightness goes through the shared IOControl PWM
 * layer, which is set up once per process before the first write. Saving the auto screen-off
 * settings also stops and may restart the LcdOff.exe helper.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Diagnostics;
using Microsoft.Win32;

namespace Galvefen
{
    public class MainBoard
    {
        public static void PowerReset()
        {
            // A new handle is opened and closed on every call, so these methods share no state
            // with each other or with IOControl's handle.
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("ADC1:");
            int def_no = driver.LAST_CODE(626);

            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int dwRetBytes = 0;
            driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes);

            driver.Close();
        }

        public static DateTime GetImageVersion()
        {
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("ADC1:");
            int def_no = driver.LAST_CODE(627);

            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int dwRetBytes = 0;
            driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes);
            driver.Close();

            // The reply is read as day in byte 0, month in byte 1 and year in bytes 2–3
            // little-endian (byte 3 times 256 plus byte 2). Bytes that don't form a valid date
            // make the DateTime constructor throw ArgumentOutOfRangeException.
            return new DateTime(abInBuffer[2] + (abInBuffer[3] * 256), abInBuffer[1], abInBuffer[0]);
        }

        public static void DisplayUnderRunRecovery(int channel)
        {
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("DSS1:");
            int def_no = driver.LAST_CODE(450);
            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int dwRetBytes = 0;
            // Only the low 8 bits of channel are sent, so 257 arrives as 1.
            abOutBuffer[0] = (byte) channel;
            driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes);
            driver.Close();
        }

        public static void LCDPowerOnOff(int writeVal)  //for lcd off / on.
        {
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("ADC1:");
            int def_no = driver.LAST_CODE(628);
            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int dwRetBytes = 0;
            // The value goes in the second buffer as four little-endian bytes, the same layout
            // IOControl.CommonWrite uses for data.
            abInBuffer[0] = (byte)(writeVal & 0xff);
            abInBuffer[1] = (byte)((writeVal >> 8) & 0xff);
            abInBuffer[2] = (byte)((writeVal >> 16) & 0xff);
            abInBuffer[3] = (byte)((writeVal >> 24) & 0xff);

            driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes);
            driver.Close();
        }

        public static uint GetLCDPowerOnOffStatus()
        {
            uint retVal;
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("ADC1:");
            int def_no = driver.LAST_CODE(629);
            byte[] abOutBuffer = new byte[sizeof(int)];
            byte[] abInBuffer = new byte[sizeof(int)];
            int dwRetBytes = 0;

            if (driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes) == 1)
            {
                retVal = (uint) ((abInBuffer[0] << 0) +
                                 (abInBuffer[1] << 8) +
                                 (abInBuffer[2] << 16) +
                                 (abInBuffer[3] << 24));
            }
            else
                retVal = 0;

            driver.Close();
            return retVal;
        }

        #region GALVEFEN601D only

        static private byte[] GetSerialNumber()
        {
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("DSK1:");
            int def_no = driver.LAST_CODE(4);
            // The 64-byte reply buffer is returned, or null when the call fails; the MAC methods
            // use offsets 4–15 of it.
            byte[] abOutBuffer = new byte[64];
            byte[] abInBuffer = new byte[64];
            int dwRetBytes = 0;

            abOutBuffer[0] = 99;
            int rt = driver.DeviceIoControl(def_no, abOutBuffer, abInBuffer, ref dwRetBytes);
            driver.Close();
            return rt != 0 ? abInBuffer : null;
        }

        static private bool SetSerialNumber(byte[] sn)
        {
            DeviceDriverAccess driver = new DeviceDriverAccess();
            driver.Open("DSK1:");
            int def_no = driver.LAST_CODE(13);
            byte[] abOutBuffer = new byte[64];
            int dwRetBytes = 0;

            // The whole record is sent as the request buffer; false is returned when the call fails.
            int rt = driver.DeviceIoControl(def_no, sn, abOutBuffer, ref dwRetBytes);
            driver.Close();
            return rt != 0;
        }

        static public bool GetMacAddress(byte[] mac)
        {
            byte[] sn = GetSerialNumber();
            if (sn != null)
            {
                for (int n = 0; n < 6; n++)
                {
                    // Each MAC byte comes from the two characters at offsets 4, 6, ... 14, the
                    // layout SetMacAddress writes; mac needs room for six bytes.
                    mac[n] = HexBuf.ToByte(sn, 4 + n * 2);
                }
            }

            if (sn == null)
                return false;

            return true;
        }

        static public bool SetMacAddress(byte[] mac)
        {
            byte[] sn = GetSerialNumber();
            if (sn == null)
                return false;

            // Only offsets 4–15 are replaced, so the rest of the record read from the driver is
            // written back unchanged.
            for (int n = 0; n < 6; n++)
            {
                // X02 gives two uppercase hex digits: 0x0A becomes "0A", stored as the ASCII codes
                // of '0' and 'A'.
                string s = String.Format("{0:X02}", mac[n]);
                sn[4 + n * 2] = (byte) s[0];
                sn[4 + n * 2 + 1] = (byte) s[1];
            }

            return SetSerialNumber(sn);
        }

        static bool bInitBackLight = false;

        static private void backLightInitPwmData()
        {
            if (bInitBackLight)
                return;

            IOControl.Open();
            // The D channel matches the D positions 12 and 13 written for brightness. The start
            // write comes after mode, clock divide and inverse, as in IOControl.InitAo.
            int channel = IOControl.ENUM_PWM_D_CHANNEL;
            IOControl.SetPwmMode(channel, 1);
            IOControl.SetPwmClockDivide(channel, 0);
            IOControl.SetPwmInverse(channel, 0);
            IOControl.SetPwmEnableTrig(channel, 1);
            bInitBackLight = true;
        }

        static public void SetBacklightBrightness(int value)
        {
            backLightInitPwmData();

            // Scales to a 0–400 duty and writes two positions that always sum to 400. For example,
            // value 25 gives 100, so position 12 gets 300 and position 13 gets 100. Any value of
            // 100 or more gives 0 and 400.
            uint val = (uint) (value * 4.0);
            if (val > 400)
                val = 400;
            IOControl.SetPwmPstn(12, 400 - val);
            IOControl.SetPwmPstn(13, val);
        }

        static public void SetAutoLcdControl(bool active, int minute)
        {
            int val = active ? 1 : 0;
            RegistryTool.SaveConfig(Registry.CurrentUser, "GALVEFEN", "Touch", "UseLcdOff", val);
            val = minute;
            // The stored time is kept between 1 and 9999.
            // runOrKillScreenSaverProgram still gets the caller's unclamped minute.
            if (val < 1)
                val = 1;
            if (val > 9999)
                val = 9999;
            RegistryTool.SaveConfig(Registry.CurrentUser, "GALVEFEN", "Touch", "LcdOffTime", val);

            runOrKillScreenSaverProgram(active, minute);
        }

        private static void runOrKillScreenSaverProgram(bool active, int minute)
        {
            bool isNeedRunWaitLcdOffExe = false;

            if ((active == true) && (minute >= 1)) //사용하지 않을 경우 Shut Down
                isNeedRunWaitLcdOffExe = true;

            #region make sure Wait LCD OFF Exe shut down.
            // Any process whose name contains LcdOff.exe, in any letter case, is killed, whether
            // or not the helper is started again below.
            Galvefen.ToolHelp.Process[] p = Galvefen.ToolHelp.Process.GetProcesses();
            for (int i = 0; i < p.Length; i++)
            {
                if (p[i].ProcessName.IndexOf("LcdOff.exe", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    p[i].Kill();
                }
            }
            #endregion

            if (isNeedRunWaitLcdOffExe == true)
            {
                string runExeName = @"\Tools\LcdOff.exe";
                // Nothing is started if the executable is missing, and no error is reported.
                if (File.Exists(runExeName))
                {
                    Process.Start(runExeName, "");
                }
            }
        }

        static public void GetAutoLcdControl(out bool active, out int minute)
        {
            int val = RegistryTool.LoadConfig(Registry.CurrentUser, "GALVEFEN", "Touch", "UseLcdOff", 0);
            // Only a stored 1 counts as active; minute is returned as loaded, not clamped.
            active = (val == 1);
            minute = RegistryTool.LoadConfig(Registry.CurrentUser, "GALVEFEN", "Touch", "LcdOffTime", 10);
        }

        #endregion
    }
}
