/*
 * Assigns a new value to a field only when it differs, and returns true when the field changed so
 * the caller can react.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	internal static class MSetPropertyUtility
	{
		public static bool SetColor (ref Color currentValue, Color newValue)
		{
			// Compares the four channels exactly, so even a tiny float difference counts as a
			// change.
			if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
				return false;

			currentValue = newValue;
			return true;
		}

		public static bool SetStruct<T> (ref T currentValue, T newValue) where T : struct
		{
			if (currentValue.Equals (newValue))
				return false;

			currentValue = newValue;
			return true;
		}

		public static bool SetClass<T> (ref T currentValue, T newValue) where T : class
		{
			// Two nulls count as equal, and a null current value with a non-null new one counts as
			// a change.
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals (newValue)))
				return false;

			currentValue = newValue;
			return true;
		}
	}
}
