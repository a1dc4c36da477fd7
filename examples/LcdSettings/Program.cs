/*
 * What a settings program on the device does with Galvefen: saves the auto screen-off minutes
 * given on the command line (0 turns screen-off off), then shows the saved settings and the
 * board's values.
 */
using System;
using Galvefen;

namespace LcdSettings
{
    static class Program
    {
        static void Main(string[] args)
        {
            int minutes = args.Length > 0 ? ConvertTool.ToInt32(args[0]) : 0;
            MainBoard.SetAutoLcdControl(minutes > 0, minutes);

            bool active;
            int minute;
            MainBoard.GetAutoLcdControl(out active, out minute);
            byte[] mac = new byte[6];
            MainBoard.GetMacAddress(mac);

            Console.WriteLine("Auto screen-off: {0}, {1} minutes", active ? "on" : "off", minute);
            Console.WriteLine("Image version:   {0:yyyy-MM-dd}", MainBoard.GetImageVersion());
            Console.WriteLine("MAC address:     {0}", BitConverter.ToString(mac).Replace('-', ':'));
            Console.WriteLine("LCD power:       {0}", MainBoard.GetLCDPowerOnOffStatus() == 1 ? "on" : "off");
        }
    }
}
