/*
 * Formats a sequence as text: each item is converted by the given function, one per line, inside
 * square brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extensions.Printables
{
	public enum PrintDir
	{
		Vertical
	}

	public static class PrintableExtensions
	{
		public static string ToPrintableString<T>(this IEnumerable<T> items, Func<T, string> toString, PrintDir dir)
		{
			return "[\n" + string.Join("\n", items.Select(toString).ToArray()) + "\n]";
		}
	}
}
