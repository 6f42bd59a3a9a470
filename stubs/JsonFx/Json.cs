// Stand-in for the JsonFx library (JsonFx.Json): JsonReader and JsonWriter as the game calls them, handing
// on to System.Text.Json. Reads give JsonFx's shapes: objects as Dictionary<string, object>, arrays whose
// items share a type as a typed array (else object[]), whole numbers as int (long when too big),
// fractions as double.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	public class JsonWriterSettings
	{
		/// <summary>
		/// JsonFx's JsonWriterSettings offers further output options, but this stub holds only
		/// PrettyPrint.
		/// </summary>
		public bool PrettyPrint { get; set; }
	}

	public class JsonWriter
	{
		private readonly StringBuilder m_Output;
		private readonly JsonWriterSettings m_Settings;

		public JsonWriter(StringBuilder a_Output, JsonWriterSettings a_Settings)
		{
			m_Output = a_Output;
			m_Settings = a_Settings ?? new JsonWriterSettings();
		}

		public void Write(object a_Value) { m_Output.Append(Serialize(a_Value, m_Settings.PrettyPrint)); }

		public static string Serialize(object a_Value) { return Serialize(a_Value, false); }

		private static string Serialize(object a_Value, bool a_Pretty)
		{
			JsonSerializerOptions l_Options = new JsonSerializerOptions
			{
				WriteIndented = a_Pretty,
				Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
				IncludeFields = true,
				NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			};
			l_Options.Converters.Add(new JsonStringEnumConverter());
			return JsonSerializer.Serialize(a_Value, a_Value == null ? typeof(object) : a_Value.GetType(), l_Options);
		}
	}

	public class JsonReader
	{
		public static T Deserialize<T>(string a_Json)
		{
			if (typeof(T) == typeof(object) || typeof(T) == typeof(Dictionary<string, object>) || typeof(T) == typeof(object[]))
			{
				using (JsonDocument l_Document = JsonDocument.Parse(a_Json))
				{
					return (T)Convert(l_Document.RootElement);
				}
			}
			return JsonSerializer.Deserialize<T>(a_Json, new JsonSerializerOptions { IncludeFields = true });
		}

		private static object Convert(JsonElement a_Element)
		{
			switch (a_Element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> l_Object = new Dictionary<string, object>();
					foreach (JsonProperty l_Property in a_Element.EnumerateObject()) l_Object[l_Property.Name] = Convert(l_Property.Value);
					return l_Object;
				case JsonValueKind.Array:
					object[] l_Items = a_Element.EnumerateArray().Select(Convert).ToArray();
					Type l_Type = l_Items.Length > 0 && l_Items.All(i => i != null && i.GetType() == l_Items[0].GetType()) ? l_Items[0].GetType() : typeof(object);
					Array l_Array = Array.CreateInstance(l_Type, l_Items.Length);
					Array.Copy(l_Items, l_Array, l_Items.Length);
					return l_Array;
				case JsonValueKind.String:
					return a_Element.GetString();
				case JsonValueKind.Number:
					string l_Raw = a_Element.GetRawText();
					int l_Int;
					long l_Long;
					if (l_Raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
					{
						if (int.TryParse(l_Raw, out l_Int)) return l_Int;
						if (long.TryParse(l_Raw, out l_Long)) return l_Long;
					}
					return a_Element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
