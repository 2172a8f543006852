using System;
using System.Collections.Generic;
using System.Text;

public static class ExtensionMethods
{
	/// <summary>
	/// The items in brackets, comma separated, e.g. "[a, b]"; "[null]" for a null list.
	/// </summary>
	public static string PrintList<T>(this IEnumerable<T> list)
	{
		if (list == null)
		{
			return "[null]";
		}

		StringBuilder sb = new StringBuilder("[");
		bool isFirst = true;
		foreach (T item in list)
		{
			if (!isFirst)
			{
				sb.Append(", ");
			}
			sb.Append(item == null ? "null" : item.ToString());
			isFirst = false;
		}
		sb.Append("]");

		return sb.ToString();
	}

	/// <summary>
	/// string.Format with this string as the format.
	/// </summary>
	public static string FormatString(this string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// Turns translated game text into display text: the escaped line breaks ("\n" written as two
	/// characters) that translation sheets hold become real line breaks.
	/// </summary>
	public static string ParseGameText(this string text)
	{
		return text.Replace("\\n", "\n");
	}

	/// <summary>
	/// A key name as hotkey hints show it, e.g. "Ctrl" → "CTRL".
	/// </summary>
	public static string ToHotkey(this string keyName)
	{
		return keyName.ToUpperInvariant();
	}

	/// <summary>
	/// The named flags set in a flags enum value, e.g. "[k_EItemStateInstalled, k_EItemStateNeedsUpdate]";
	/// "[]" when none is set.
	/// </summary>
	public static string PrintFlags<T>(this T flags) where T : struct, Enum
	{
		List<T> setFlags = new List<T>();
		ulong bits = Convert.ToUInt64(flags);
		foreach (T flag in Enum.GetValues(typeof(T)))
		{
			ulong flagBits = Convert.ToUInt64(flag);
			if (flagBits != 0 && (bits & flagBits) == flagBits)
			{
				setFlags.Add(flag);
			}
		}

		return setFlags.PrintList();
	}
}
