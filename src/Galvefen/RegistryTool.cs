using Microsoft.Win32;


namespace Galvefen
{
	/// <summary>
	/// Registary 관련 클래스
	/// </summary>
	public class RegistryTool
	{
		//검색은 HKEY_CURRENT_USER 을 기본으로 한다.

		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - bool 형(HKEY_CURRENT_USER 을 기본으로 한다)
		/// </summary>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>bool 형 키값</returns>
		public static bool LoadConfig(
			string app_name,
			string sub_name,
			string item,
			bool default_value)
		{
			//HKEY_CURRENT_USER 을 기본으로
			return LoadConfig(Registry.CurrentUser, app_name, sub_name, item, default_value);
		}

		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - string 형(HKEY_CURRENT_USER 을 기본으로 한다)
		/// </summary>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>string 형 키값</returns>
		public static string LoadConfig(
			string app_name,
			string sub_name,
			string item,
			string default_value)
		{
			//HKEY_CURRENT_USER 을 기본으로
			return LoadConfig(Registry.CurrentUser, app_name, sub_name, item, default_value);
		}

		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - int 형(HKEY_CURRENT_USER 을 기본으로 한다)
		/// </summary>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>int 형 키값</returns>
		public static int LoadConfig(
			string app_name,
			string sub_name,
			string item,
			int default_value)
		{
			//HKEY_CURRENT_USER 을 기본으로
			return LoadConfig(Registry.CurrentUser, app_name, sub_name, item, default_value);
		}


		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - byte[] 형(HKEY_CURRENT_USER 을 기본으로 한다)
		/// </summary>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>byte[] 키값</returns>
		public static byte[] LoadConfig(
			string app_name,
			string sub_name,
			string item,
			byte[] default_value)
		{
			//HKEY_CURRENT_USER 을 기본으로
			return LoadConfig(Registry.CurrentUser, app_name, sub_name, item, default_value);
		}



		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - int 형
		/// </summary>
		/// <param name="key1">키종류(ex:Registry.LocalMachine)</param>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>int 형 키값</returns>
		public static int LoadConfig(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item,
			int default_value)
		{
			string load_value = LoadConfig(key1, app_name, sub_name, item, default_value.ToString());
			return ConvertTool.ToInt32(load_value);	//유니코드에선 정상 작동
		}
		/// <summary>
		/// 레지스트리에 환경설정을 읽는 함수 - bool 형
		/// </summary>
		/// <param name="key1">키종류(ex:Registry.LocalMachine)</param>
		/// <param name="app_name">프로그램 이름</param>
		/// <param name="sub_name">서브키 이름</param>
		/// <param name="item">필드 키 이름</param>
		/// <param name="default_value">키값</param>
		/// <returns>bool 형 키값</returns>
		public static bool LoadConfig(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item,
			bool default_value)
		{
			string load_value = LoadConfig(key1, app_name, sub_name, item, default_value.ToString());
			return ConvertTool.ToBoolean(load_value);	//유니코드에선 정상 작동
		}


		/// <summary>
		/// 레지스트리에 있는 ItemKey 의 value(string 형식의 값)를 가져온다.
		/// </summary>
		/// <param name="key1">키종류(Registry.ClassesRoot,LocalMachine,CurrentUser)등등</param>
		/// <param name="app_name">ItemKeys 가 들어있는 app_name.</param>
		/// <param name="sub_name">app_name.의 sub_name.</param>
		/// <param name="item">ItemKey의 이름</param>
		/// <param name="default_value">get해오지 못할 경우의 리턴값.</param>
		/// <returns>ItemKey의 값. 만약 Key가 없으면 default_value.</returns>
		public static string LoadConfig(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item,
			string default_value)
		{
			string retValue = default_value;
			string loc = string.Format("{0}\\{1}", app_name, sub_name);

			RegistryKey regKey = key1.OpenSubKey(loc);
			if (regKey != null)
			{
				object value = regKey.GetValue(item);		//Key 얻어오기.
				if (value != null)
				{
					retValue = value.ToString();
				}
 				regKey.Close();
			}
			return retValue;
		}




		/// <summary>
		/// 레지스트리에 있는 ItemKey 의 value(byte[] 형식의 값)를 가져온다.
		/// </summary>
		/// <param name="key1">키종류(Registry.ClassesRoot,LocalMachine,CurrentUser)등등</param>
		/// <param name="app_name">ItemKeys 가 들어있는 app_name.</param>
		/// <param name="sub_name">app_name.의 sub_name.</param>
		/// <param name="item">ItemKey의 이름</param>
		/// <param name="default_value">get해오지 못할 경우의 리턴값.</param>
		/// <returns>ItemKey의 값. 만약 Key가 없으면 default_value.</returns>
		public static byte[] LoadConfig(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item,
			byte[] default_value)
		{
			object value = null;
			string loc = string.Format("{0}\\{1}", app_name, sub_name);

			RegistryKey regKey = key1.OpenSubKey(loc);
			if (regKey != null)
			{
				value = regKey.GetValue(item);		//Key 얻어오기.
 				regKey.Close();
			}

			if (value == null)
				return default_value;

			if (value.GetType() == typeof(byte[]))
				return (byte[])value;

			return default_value;



		}



		/// <summary>
		/// 레지스트리에 있는 ItemKey 의 value를 저장한다.
		/// </summary>
		/// <param name="key1">키종류(Registry.ClassesRoot,LocalMachine,CurrentUser)등등</param>
		/// <param name="app_name">ItemKeys 가 들어있는 app_name.</param>
		/// <param name="sub_name">app_name.의 sub_name.</param>
		/// <param name="item">ItemKey의 이름</param>
		/// <param name="set_value">Set할 값</param>
		public static void SaveConfig(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item,
			object set_value)
		{
			if (set_value == null)
				return;

			string loc = string.Format("{0}\\{1}", app_name, sub_name);
			RegistryKey regKey = key1.CreateSubKey(loc);
			if (regKey != null)
			{
				regKey.SetValue(item, set_value);	//Key 설정 하기
				regKey.Flush();
				regKey.Close();
			}
			return;
		}

		/// <summary>
		/// 레지스트리에 ItemKey 의 값을 저장함
		/// 	(HKEY_CURRENT_USER 을 기본으로 한다)
		/// </summary>
		/// <param name="app_name">루트 레지스트리에서 떨어진 거리 ( Root - App_name - Sub_Name - Key로 저장)</param>
		/// <param name="sub_name">루트 레지스트리에서 떨어진 거리 ( Root - App_name - Sub_Name - Key로 저장)</param>
		/// <param name="item">저장할 키의 이름</param>
		/// <param name="set_value">저장할 키의 값</param>
		public static void SaveConfig(
			string app_name,
			string sub_name,
			string item,
			object set_value)
		{
			//HKEY_CURRENT_USER 을 기본으로
			SaveConfig(Registry.CurrentUser, app_name, sub_name, item, set_value);
	  }

		/// <summary>
		/// 레지스트리에 있는 ItemKey 의 value를 삭제한다.
		/// </summary>
		/// <param name="key1">Registry의 종류(Registry.ClassesRoot,LocalMachine,CurrentUser)등등</param>
		/// <param name="app_name">ItemKeys 가 들어있는 app_name.</param>
		/// <param name="sub_name">app_name.의 sub_name.</param>
		/// <param name="item">ItemKey의 이름</param>
		public static void DeleteSubKeyValue(
			RegistryKey key1,
			string app_name,
			string sub_name,
			string item)
		{
			string loc = string.Format("{0}\\{1}", app_name, sub_name);
			RegistryKey regKey = key1.OpenSubKey(loc, true);
			if (regKey != null)
			{
				object value = regKey.GetValue(item);		//이미 Key가 있는지 확인하기
				if (value != null)
				{
					regKey.DeleteValue(item);			//Key 삭제 하기
				}
				regKey.Close();
			}
			return;
		}



	}
}
