using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace LcdOff
{
	/// <summary>
	/// The primary class of the application that is launched.
	/// </summary>
	static class Program
	{
		[System.Runtime.InteropServices.DllImportAttribute("coredll.dll")]
		public static extern bool GetCursorPos(out POINT lpPoint);

		[System.Runtime.InteropServices.DllImportAttribute("coredll.dll")]
		public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool initialOwner, string lpName);  
		[MTAThread]
		static void Main()
		{
			// 프로세스 중복 실행 방지 부분
			if (checkExecutedProgram())
				return;

			getScreenSavingTime();
			if (nUseScreenSave != 1)
				return;

			Application.Run(new Form1());
			ThreadLoop();
		}


		/// <summary>
		/// 프로세스 중복 실행 확인하는 함수
		/// 실행 파일 이름이 같은 프로세스가 2개 이상이면 중복 실행된 것으로 판단함.
		/// </summary>
		static bool checkExecutedProgram()
		{
			int nProcessCount = 0;
			Galvefen.ToolHelp.Process[] processes = Galvefen.ToolHelp.Process.GetProcesses();
			for (int i = 0;i < processes.Length;i++)
			{
				if (processes[i].ProcessName.IndexOf("LcdOff.exe", StringComparison.CurrentCultureIgnoreCase) != -1)
				{
					nProcessCount++;
					if (nProcessCount >= 2)
					{
						return true;
					}
				}
			}
			return false;
		}

		// 포인터 위치정보를 담는 구조체 //
		public struct POINT
		{
			public int X;
			public int Y;

			public static implicit operator Point(POINT point)
			{
				return new Point(point.X, point.Y);
			}
		}

		static void ThreadLoop()
		{
			POINT curPntInfo = new POINT();
            POINT oldPntInfo = new POINT();
            oldPntInfo.X = 65535; //초기값
            oldPntInfo.Y = 65535; //초기값

			uint uiScreenTime = uiScreenSavingTime; //스크린 세이브타임.
			DateTime dtCheckTime = DateTime.Now;	//레지스트리 확인 기준시간.

			while (true)
			{

                Thread.Sleep(5000);	//5초 간격으로 검사
				checkRegScreenSavingTime(ref dtCheckTime);

				if (nUseScreenSave != 1)		//만약 LcdOff 기능을 사용하는게 아니면,
					return;

				if (uiScreenTime == uiScreenSavingTime)
				{
					if (uiScreenSavingTime == 0)	//화면 Off 설정이 0분이면,
						continue;
				}
				else
				{	//스크린 세이브타임이 변경되면 기준시간 새로 갱신됨.
					oldPntInfo = curPntInfo;	//POINT 구조체 복사
					dtOldTime = DateTime.Now;

					//새로운 화면 Off 블록 시간 설정값 검출.
					uiScreenTime = uiScreenSavingTime;

					continue;
				}



				Program.GetCursorPos(out curPntInfo);
				if (curPntInfo.X == oldPntInfo.X && curPntInfo.Y == oldPntInfo.Y)
				{
					uint uiCompareTime = Program.SecondsSince(dtOldTime) / 60;	//분단위로 변환
					if (uiCompareTime >= uiScreenSavingTime)
					{
						if (Galvefen.MainBoard.GetLCDPowerOnOffStatus() == 1)	//LCD ON 상태이면, Turn off.
						{
							Galvefen.MainBoard.LCDPowerOnOff(0);
						}

						DisplayBlockScreenForm dbs_Frm = new DisplayBlockScreenForm(oldPntInfo.X,oldPntInfo.Y);
						dbs_Frm.ShowDialog();
						dbs_Frm.Dispose();

						
						if (Galvefen.MainBoard.GetLCDPowerOnOffStatus() != 1)	//LCD OFF 상태이면, Turn on.
						{
							Galvefen.MainBoard.LCDPowerOnOff(1);
						}

                        // 기준 시간 갱신
                        oldPntInfo = curPntInfo;	//POINT 구조체 복사
						dtOldTime = DateTime.Now;
					}
				}
				else
				{
					// 움직임이 있었던 경우는, 재 기준 시간 갱신
					oldPntInfo = curPntInfo;	//POINT 구조체 복사
					dtOldTime = DateTime.Now;
				}


			}
		}


		static private uint SecondsSince(DateTime compareDate)
		{
			TimeSpan ts = DateTime.Now.Subtract(compareDate);

			return (uint)ts.TotalSeconds;

		}
		/// <summary>
		/// 특정 시간 (30초)이 경과되면 레지스트리에 등록되어진 event time 를 읽어온다. 
		/// </summary>
		/// <param name="checkTime">DateTime 구조체</param>
		static private void checkRegScreenSavingTime(ref DateTime checkTime)
		{
			if (SecondsSince(checkTime) >= 30)
			{
				//Reset Offset Time
				checkTime = DateTime.Now;
				getScreenSavingTime();
			}
		}


		static int nUseScreenSave = 0;
		static uint uiScreenSavingTime = 0;
		static DateTime dtOldTime = DateTime.Now;

		static private void getScreenSavingTime()
		{
			string strValue = "";
			string strKeyName = "";

			strKeyName = "UseLcdOff";
			strValue = Galvefen.RegistryTool.LoadConfig(Microsoft.Win32.Registry.CurrentUser, "GALVEFEN", "Touch", strKeyName, "");
			nUseScreenSave = 0;
			if (strValue != "")
			{
				try
				{
					nUseScreenSave = Convert.ToInt32(strValue);
				}
				catch { }
			}

			if (nUseScreenSave != 1)		//만약 LcdOff 기능을 사용하는게 아니면,
				return;


			strKeyName = "LcdOffTime";
			strValue = Galvefen.RegistryTool.LoadConfig(Microsoft.Win32.Registry.CurrentUser, "GALVEFEN", "Touch", strKeyName, "");
			uiScreenSavingTime = 0;
			if (strValue != "")
			{
				try
				{
					uiScreenSavingTime = Convert.ToUInt32(strValue);
				}
				catch { }
			}
		}


	}

}
