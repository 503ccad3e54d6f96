/*
 * Adds JsonWriter helpers that write a property name and its value in one call, for long, string,
 * bool and double values.
 */
using MIVEFEN.LitJson;
using UnityEngine;

namespace MIVEFEN.LitJson.Extensions
{
	public static class Extensions
	{
		/// <summary>
		/// Each overload writes the name before the value, the order the writer needs inside an
		/// object.
		/// </summary>
		public static void WriteProperty(this JsonWriter w, string name, long value)
		{
			w.WritePropertyName(name);
			w.Write(value);
		}

		public static void WriteProperty(this JsonWriter w, string name, string value)
		{
			w.WritePropertyName(name);
			w.Write(value);
		}

		public static void WriteProperty(this JsonWriter w, string name, bool value)
		{
			w.WritePropertyName(name);
			w.Write(value);
		}

		public static void WriteProperty(this JsonWriter w, string name, double value)
		{
			w.WritePropertyName(name);
			w.Write(value);
		}
	}
}
