using System;

namespace Galvefen
{
	public class ConvertTool
	{

		public ConvertTool()
		{
		}

		public static float ToSingle(string val)
		{
			return (float)ToDouble(val);
		}
		public static sbyte ToSByte(string val)
		{
			return (sbyte)ToInt64(val);
		}
		public static int ToInt32(string val)
		{
			return (int)ToInt64(val);
		}
		public static uint ToUInt32(string val)
		{
			return (uint)ToInt64(val);
		}
		public static ulong ToUInt64(string val)
		{
			return (ulong)ToInt64(val);
		}
		public static ushort ToUInt16(string val)
		{
			return (ushort)ToInt64(val);
		}
		public static byte ToByte(string val)
		{
			return (byte)ToInt64(val);
		}
		public static short ToInt16(string val)
		{
			return (short)ToInt64(val);
		}
		public static bool ToBoolean(string val)
		{
			return Convert.ToBoolean(val);
		}

		
		public static bool ToBoolean(object val)
		{
			// Branches on the exact runtime type, so a null val throws here. Numeric types give
			// true when non-zero, and a string gives true only when it equals TRUE ignoring case,
			// so "1" gives false.
			Type t = val.GetType();

			if (t == typeof(bool))
				return (bool)val;
			else if (t == typeof(byte))
				return (byte)val != 0;
			else if (t == typeof(sbyte))
				return (sbyte)val != 0;
			else if (t == typeof(char))
				return (char)val != 0;
			else if (t == typeof(short))
				return (short)val != 0;
			else if (t == typeof(ushort))
				return (ushort)val != 0;
			else if (t == typeof(int))
				return (int)val != 0;
			else if (t == typeof(uint))
				return (uint)val != 0;
			else if (t == typeof(long))
				return (long)val != 0;
			else if (t == typeof(ulong))
				return (ulong)val != 0;
			else if (t == typeof(float))
				return (float)val != 0;
			else if (t == typeof(double))
				return (double)val != 0;
			else if (t == typeof(decimal))
				return (decimal)val != 0;
			else if (t == typeof(string))
			{
				return string.Compare((string)val, "TRUE", true) == 0;
			}
			// Any type not listed above, such as a boxed DateTime, gives false.
			return false;


		}


		public static int ToInt32(decimal val)
		{
			return Convert.ToInt32(val);
		}
		public static int ToInt32(bool val)
		{
			return Convert.ToInt32(val);
		}
		public static sbyte ToSByte(decimal val)
		{
			return Convert.ToSByte(val);
		}
		public static DateTime ToDateTime(string val)
		{
			return Convert.ToDateTime(val);
		}
		public static DateTime ToDateTime(object val)
		{
			// Only a boxed DateTime is converted; any other value gets the fixed fallback below.
			if (typeof(DateTime) == val.GetType())
				return Convert.ToDateTime(val);

			return new DateTime(2000, 1, 1);	//최소 더듬이 값.
		}
		public static double ToDouble(object val)
		{
			return Convert.ToDouble(val);
		}

		public static decimal ToDecimal(string val)
		{
			return Convert.ToDecimal(val);
		}

		public static double ToDouble(string val)
		{
			// Builds numStr from the accepted characters: digits, one sign before and one after
			// the exponent letter, and one point before the exponent. For example, "$1,234.5kg"
			// skips '$' at index 0 and the comma, then stops at 'k', which gives 1234.5.
			string numStr = "";
			bool bPointChar = false;
			bool bExpU = false;
			int nSign1 = 0, nSign2 = 0;
			int i;
			for (i = 0; i < val.Length; i++)
			{
				if (val[i] >= '0' && val[i] <= '9')
				{
					numStr += val[i];
				}
				else if (val[i] == '-')
				{
					if (bExpU)
					{
						if (nSign2 != 0)
							break;

						nSign2 = -1;
					}
					else
					{
						if (nSign1 != 0)
							break;

						nSign1 = -1;
					}

					numStr += val[i];
				}
				else if (val[i] == '+')
				{
					if (bExpU)
					{
						if (nSign2 != 0)
							break;

						nSign2 = 1;
					}
					else
					{
						if (nSign1 != 0)
							break;

						nSign1 = 1;
					}

					numStr += val[i];
				}
				else if (val[i] == 'e' || val[i] == 'E')
				{
					if (bExpU)
						break;

					bExpU = true;
					numStr += val[i];
				}
				else if (val[i] == '.')
				{
					if (bExpU)
						break;

					if (bPointChar)
						break;

					bPointChar = true;
					numStr += val[i];
				}
				else if (val[i] == ',')
				{
				}
				else if (val[i] == ' ' || val[i] == '\t')
				{
				}
				else if (val[i] == '₩' && i == 0)
				{
				}
				else if (val[i] == '$' && i == 0)
				{
				}
				else if (val[i] == '¥' && i == 0)
				{
				}
				else
					break;
			}

			// Input with no usable leading characters, such as "abc", returns 0.
			if (numStr.Length == 0)
				return 0;

			// The collected text can still fail to parse because sign position is never checked:
			// "1-2" keeps all three characters. A failed parse returns 0.
			try
			{
				return Convert.ToDouble(numStr);
			}
			catch
			{
				return 0.0;
			}
		}

		public static long ToInt64(string val)
		{
			// Empty input gives 0, and a null string throws here.
			if (val.Length == 0)
				return 0;

			long retVal = 0;
			int nSign = 0;
			int i;
			for (i = 0; i < val.Length; i++)
			{
				if (val[i] >= '0' && val[i] <= '9')
				{
					if (nSign == 0)
						nSign = 1;
					// Digits build the value in base ten. A '.' or any other character that is not
					// listed ends the scan, so "12.9" gives 12 and "-1,000 pcs" gives -1000.
					retVal = retVal * 10 + (val[i] - '0');
				}
				else if (val[i] == '-')
				{
					// A digit sets nSign, so any later sign ends the scan: "5-3" gives 5.
					if (nSign != 0)
						break;

					nSign = -1;
				}
				else if (val[i] == '+')
				{
					if (nSign != 0)
						break;

					nSign = 1;
				}
				else if (val[i] == ',')
				{
				}
				else if (val[i] == ' ' || val[i] == '\t')
				{
				}
				else
					break;

			}

			if (nSign < 0)
				retVal *= -1;

			return retVal;

		}


	}
}
