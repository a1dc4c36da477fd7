using System;


namespace Galvefen
{
	/// <summary>
	/// DeviceIoControl 함수를 사용하여 커널 Device Driver 에 Access 하기 위한 Wrapping Class
	/// </summary>
	internal class DeviceDriverAccess
	{
		/// <summary>
		/// CTL_CODE() 의 Method 인자
		/// </summary>
		public const int METHOD_BUFFERED = 0;
		/// <summary>
		/// CTL_CODE() 의 Access 인자
		/// </summary>
		private const int FILE_ANY_ACCESS = 0;
		/// <summary>
		/// CTL_CODE() 의 DeviceType 인자
		/// </summary>
		private const int FILE_DEVICE_UNKNOWN = 34;
		/// <summary>
		/// I/O Control Code 생성 매크로. CTL_CODE 를 참고 할 것(Win98 은 FFFFh 만 유효)
		/// </summary>
		/// <param name="DeviceType"></param>
		/// <param name="Function"></param>
		/// <param name="Method"></param>
		/// <param name="Access"></param>
		/// <returns></returns>
		private static int CTL_CODE(int DeviceType, int Function, int Method, int Access)
		{
			return ((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
		}
		/// <summary>
		/// 최종 I/O Control Code
		/// </summary>
		/// <param name="f"></param>
		/// <param name="m"></param>
		/// <returns></returns>
		private static int TCC_IOCTLCode(int f, int m)
		{
			return CTL_CODE(FILE_DEVICE_UNKNOWN, 0xA00 + f & 0xFFF, m, FILE_ANY_ACCESS);
		}
		/// <summary>
		/// METHOD_BUFFERED 방식의 I/O Control Code
		/// </summary>
		/// <param name="f"></param>
		/// <returns></returns>
		public int LAST_CODE(int f)
		{
			return TCC_IOCTLCode(f, METHOD_BUFFERED);
		}
		/// <summary>
		/// 디바이스 드라이버 오픈
		/// </summary>
		/// <param name="name"></param>
		public void Open(string name)
		{
			handleDriver = Win32Function.CreateFile(name, Win32Function.GENERIC_READ, 0, IntPtr.Zero, Win32Function.OPEN_EXISTING, 0, IntPtr.Zero);
		}
		/// <summary>
		/// 디바이스 드라이버 오픈 핸들
		/// </summary>
		private IntPtr handleDriver;
		/// <summary>
		/// 디바이스 드라이버에 I/O Control Code 를 전달하여 드라이버의 시스템 루틴을 수행시키는 함수
		/// </summary>
		/// <param name="code">드라이버의 I/O Control Code</param>
		/// <param name="send">드라이버에 보낼 Argument</param>
		/// <param name="recv">드라이버에서 Return 받을 Argument</param>
		/// <param name="retn_size">드라이버에서 받은 Return Argument 의 크기</param>
		/// <returns>드라이버 시스템 함수 Return Code: 0 => Error</returns>
		public int DeviceIoControl(int code, byte[] send, byte[] recv, ref int retn_size)
		{
			return Win32Function.DeviceIoControl(handleDriver,		//HANDLE
												code,		//I/O Control Code
												send,		//LPVOID
												send.Length,		//DWORD
												recv, 						//LPVOID 
												recv.Length,		//DWORD
												ref retn_size,		//LPDWORD
												IntPtr.Zero);		//LPOVERLAPPED
		}
		/// <summary>
		/// 디바이스 드라이버 Close
		/// </summary>
		public void Close()
		{
			Win32Function.CloseHandle(handleDriver);
		}
	}
}
