using System;

using System.Runtime.InteropServices;            // This allows us to use DLLImport

namespace Galvefen
{
	/// <summary>
	/// Window API Function들을 모아놓은 클래스
	/// </summary>
	public class Win32Function
	{
		//  FILE PROPERTY CONSTANTS //  
		public const short FILE_ATTRIBUTE_NORMAL   = 0x80;        // 128
		public const short INVALID_HANDLE_VALUE    = -1;
		public const uint  GENERIC_READ            = 0x80000000;  // 2147483648
		public const uint  GENERIC_WRITE           = 0x40000000;  // 1073741824

		public const uint  CREATE_NEW              = 1;
		public const uint  CREATE_ALWAYS           = 2;
		public const uint  OPEN_EXISTING           = 3;

		// Window API Fucntion //
		[DllImport("coredll.dll")]
		public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);				// Window 창 화면 출력 부분
		[DllImport("coredll.dll")]
		public static extern void BringWindowToTop(IntPtr hWnd);
		[DllImport("coredll.dll")]
		public static extern void SetForegroundWindow(IntPtr hWnd);
		[DllImport("coredll.dll")]
		public static extern bool EnableWindow(IntPtr hWnd, bool enable);
		[DllImport("coredll.dll")]	
		public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);
		[DllImport("coredll.dll")]
		public static extern IntPtr FindWindow(string ClassName, string WindowName);
		[DllImport("coredll.dll")]
		public static extern bool DestroyWindow(IntPtr hWnd);
		[DllImport("coredll.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, int lParam);
		[DllImport("coredll.dll")]
		public static extern int PostMessage(IntPtr hWnd, uint msg, int wParam, int lParam);
		[DllImport("coredll.dll")]
		public static extern uint WinExec(string lpCmdLine, uint uCmdShow);							// 프로세스를 실행 시키는 함수

		

		/// <summary>
		/// System beep 발생, 소리파일 재생 등
		/// </summary>
		[DllImport("CoreDll.dll")] 
		public static extern int PlaySound(String lpszName, IntPtr hModule, EnumPlaySound dwFlags);
		
		
		
		/// <summary>
		/// int CreateFileA(LPCSTR lpszName, DWORD fdwAccess, DWORD fdwShareMode, SECURITY_ATTRIBUTES* lpSecurityAttributes, DWORD fdwCreate, DWORD fdwAttrsAndFlags, int hTemplateFile);
		/// </summary>
		/// <param name="filename">파일 명</param>
		/// <param name="desiredAccess">쓰기, 읽기 종류 Flag - Generic Read,Write</param>
		/// <param name="shareMode">파일 쉐어 모드</param>
		/// <param name="attributes">NULL</param>
		/// <param name="creationDisposition">생성 방식 - CREATE_NEW, OPEN_EXISTING 등</param>
		/// <param name="flagsAndAttributes">파일 속성 Flag</param>
		/// <param name="templateFile">NULL</param>
		/// <returns>파일 핸들</returns>
		[DllImport("CoreDll.dll")]
		public static extern IntPtr CreateFile(
			String filename,
			UInt32 desiredAccess,
			UInt32 shareMode,
			IntPtr attributes,
			UInt32 creationDisposition,
			UInt32 flagsAndAttributes,
			IntPtr templateFile
			);

		/// <summary>
		/// int SetFileTime(int hFile, FILETIME* lpCreationTime, FILETIME* lpLastAccessTime, FILETIME* lpLastWriteTime);
		/// </summary>
		/// <param name="hFile">CreateFile 함수에서 리턴받은 핸들</param>
		/// <param name="lpCreationTime">파일의 생성 시간.FILETIME 구조체를 DateTime.ToFileTime으로 체인지</param>
		/// <param name="lpLastAccessTime">파일의 최종 액세스 시간.  DateTime.ToFileTime으로 체인지</param>
		/// <param name="lpLastWriteTime">파일의 최종 수정 시간.  DateTime.ToFileTime으로 체인지</param>
		/// <returns>함수 성공 여부</returns>
		[DllImport("CoreDll.dll")]
		public static extern bool SetFileTime(
			IntPtr hFile,
			ref long lpCreationTime,		//주로 REF 가 들어가지만 Null 값 대입 불가능.
			ref long lpLastAccessTime,
			ref long lpLastWriteTime
			);


		
		
		/// <summary>
		/// 시스템 리소스(핸들)를 닫는다. winbase.h
		///  WINAPI CloseHandle(HANDLE hObject); 
		/// </summary>
		/// <param name="handle">닫고자하는 오브젝트의 핸들</param>
		/// <returns>함수 성공 여부</returns>
		[DllImport("CoreDll.dll")]
		public static extern IntPtr CloseHandle(IntPtr handle);

		/// <summary>
		/// 커널 드라이버에 의해 정의된 Device interface 를 Access 한다.
		/// </summary>
		/// <param name="hDevice">드라이버 핸들(Driver Handle)</param>
		/// <param name="dwIoControlCode">드라이버의 System I/O Control Code</param>
		/// <param name="lpInBuffer">드라이버 System 함수에 전달될 Argument</param>
		/// <param name="nInBufferSize">lpInBuffer Buffer 의 Size</param>
		/// <param name="lpOutBuffer">드라이버 System 함수에서 Return 될 Argument</param>
		/// <param name="nOutBufferSize">lpOutBuffer Buffer 의 Size</param>
		/// <param name="lpBytesReturned">드라이버 System 함수 Return Code</param>
		/// <param name="lpOverlapped">IntPtr.Zero 를 사용</param>
		/// <returns>드라이버의 System 함수 Return Code: 0 => Error</returns>
		[DllImport("coredll.dll")]
		public static extern int DeviceIoControl(
			IntPtr hDevice,
			int dwIoControlCode,
			byte[] lpInBuffer,
			int nInBufferSize,
			byte[] lpOutBuffer,
			int nOutBufferSize,
			ref int lpBytesReturned,
			IntPtr lpOverlapped);


		/// <summary>
		/// 디스크 남은 용량 검색 Win32 API
		/// </summary>
		/// <param name="lpDirectoryName">Disk Name</param>
		/// <param name="lpFreeBytesAvailable">디스크 Free 바이트</param>
		/// <param name="lpTotalNumberOfBytes">디스크 전체 바이트</param>
		/// <param name="lpTotalNumberOfFreeBytes">디스크 쓸 수 있는 바이트</param>
		/// <returns>함수 성공 여부 리턴</returns>
		[DllImport("CoreDll.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool GetDiskFreeSpaceEx(String lpDirectoryName,
		out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);






		/// <summary>
		/// 16비트 값의 상위 바이트를 얻어온다.
		/// </summary>
		/// <param name="val">원본 값</param>
		/// <returns>원본값 16비트에서  앞쪽 8비트</returns>
		public static Byte HIBYTE(UInt16 val)
		{
			return ((Byte)((val >> 8) & 0xFF));
		}

		
		/// <summary>
		/// 16비트 값의 하위 바이트를 얻어온다.
		/// </summary>
		/// <param name="val">원본 값</param>
		/// <returns>원본값 16비트에서  뒤쪽 8비트</returns>
		public static Byte LOBYTE(UInt16 val)
		{
			return ((Byte)(val & 0xFF));
		}

		
		/// <summary>
		/// 32비트 값의 상위 2바이트를 얻어온다.
		/// </summary>
		/// <param name="val">원본 값</param>
		/// <returns>원본값 32비트에서  앞쪽 16비트</returns>
		public static UInt16 HIWORD(UInt32 val)
		{
			return ((UInt16)((val >> 16) & 0xFFFF));
		}


		/// <summary>
		/// 32비트 값의 하위 2바이트를 얻어온다.
		/// </summary>
		/// <param name="val">원본 값</param>
		/// <returns>원본값 32비트에서  뒤쪽 16비트</returns>
		public static UInt16 LOWORD (UInt32 val)
		{
			return ((UInt16)(val & 0xFFFF));
		}

	}
}
