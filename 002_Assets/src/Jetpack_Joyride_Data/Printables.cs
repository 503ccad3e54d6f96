using System;
using System.Collections.Generic;
using System.Linq;

namespace Extensions.Printables
{
	public enum PrintDir
	{
		Horizontal,
		Vertical
	}

	public static class PrintableExtensions
	{
		public static string ToPrintableString<T>(this IEnumerable<T> items, Func<T, string> toString, PrintDir dir = PrintDir.Horizontal)
		{
			string separator = dir == PrintDir.Vertical ? "\n" : ", ";
			string body = string.Join(separator, items.Select(toString).ToArray());
			return dir == PrintDir.Vertical ? "[\n" + body + "\n]" : "[" + body + "]";
		}
	}
}
