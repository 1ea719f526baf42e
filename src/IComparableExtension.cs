 /*
  * Inclusive range check: true when min ≤ value ≤ max, e.g. 5.InRange(1, 5).
  */
 using System;

 public static class IComparableExtension
 {
	   public static bool InRange<T>(this T value, T min, T max) where T : IComparable
		 {
			 if (value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0) {
					 return true;
			 }
			 return false;
		 }

 }
