/*
 * Turns a byte count into a short display string. The count is divided by 1024 once for each unit
 * step, then one or two truncated decimals are added, or none, depending on how many integer
 * digits remain.
 */
using UnityEngine;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// バイト数の文字化ヘルパです.
/// 
///////////////////////////////////////////////////////////////////////////////

public static class MUByteSize
{
	public static string GetDisplayString(ulong	value)
	{
		//----------------------
		// 単位別に表示.
		//----------------------
		string	unitKey		= "B";
		ulong	unitInt		= value;
		ulong	unitFrac	= 1;
		{
			// A value is only scaled once it exceeds 1000. For example, 1,500,000 becomes 1464 KB,
			// which is still above 1000, so it becomes 1 MB with unitFrac 1048576. The fraction is
			// then 43, and the result is "1.43MB".
			if(unitInt > 1000)
			{
				unitInt		/= (1024);
				unitFrac	*= (1024);
				unitKey		= "KB";
			}
			// Each step uses integer division, so unitInt is always value / unitFrac truncated and
			// the leftover is smaller than unitFrac. Values above 1000 TB stay in TB.
			if(unitInt > 1000)
			{
				unitInt		/= (1024);
				unitFrac	*= (1024);
				unitKey		= "MB";
			}
			if(unitInt > 1000)
			{
				unitInt		/= (1024);
				unitFrac	*= (1024);
				unitKey		= "GB";
			}
			if(unitInt > 1000)
			{
				unitInt		/= (1024);
				unitFrac	*= (1024);
				unitKey		= "TB";
			}
		}

		//----------------------
		// 端数表示用の処理.
		//----------------------
		ulong	intPart = unitInt;
		// The fraction is the leftover as hundredths of the unit, truncated.
		// For example 1500 gives 1 KB remainder 476, shown as "1.46KB".
		ulong	fracPart = (value - (intPart * unitFrac)) * 100 / unitFrac;

		string fracString = null;
		{
			// 最大3桁.
			if(intPart < 10)
			{
				// Because the leftover is smaller than unitFrac, fracPart is at most 99. In bytes,
				// unitFrac is 1, so 5 bytes shows as "5.00B".
				fracString = fracPart.ToString("00");
				
				if(!string.IsNullOrEmpty(fracString))
				{
					fracString = fracString.Substring(0, (fracString.Length > 2) ? 2 : fracString.Length);
				}
			}
			else
			if(intPart < 100)
			{
				fracString = fracPart.ToString("00");
				
				if(!string.IsNullOrEmpty(fracString))
				{
					// With two integer digits only the tenths digit is kept, truncated; for
					// example 12.47 shows as "12.4".
					fracString = fracString.Substring(0, (fracString.Length > 1) ? 1 : fracString.Length);
				}
			}
			else
			{
				// Three or more integer digits get no decimals; 1000 bytes shows as "1,000B",
				// using the current culture's group separator.
				fracString = null;
			}
			
			// With no leftover, 2048 shows as "2.00KB" because "00" is not empty.
			if(string.IsNullOrEmpty(fracString))
			{
				return string.Format("{0:#,0}{1}", intPart, unitKey);
			}
			else
			{
				return string.Format("{0:#,0}.{1}{2}", intPart, fracString, unitKey);
			}
		}
	}
}
