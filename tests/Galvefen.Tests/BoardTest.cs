using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Galvefen.Tests
{
    /// <summary>
    /// Each board test starts from the board's power-on state, kept in a file of the tests' own,
    /// and can start LcdOff.exe from the tests' output folder.
    /// </summary>
    public abstract class BoardTest
    {
        protected static readonly string Output = Path.GetDirectoryName(typeof(BoardTest).Assembly.Location);

        protected BoardTest()
        {
            string board = Path.Combine(Path.GetTempPath(), "galvefen-board-tests");
            Environment.SetEnvironmentVariable("GALVEFEN_BOARD", board);
            File.Delete(board);
        }

        protected static Process StartLcdOff()
        {
            return Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Output, "LcdOff.exe") + "\"") { UseShellExecute = false });
        }

        protected static int LcdOffCount()
        {
            return ToolHelp.Process.GetProcesses().Count(p => p.ProcessName == "LcdOff.exe");
        }

        protected static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            {
                if (condition())
                    return true;
            }
            return condition();
        }
    }
}
