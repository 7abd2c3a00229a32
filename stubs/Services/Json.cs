// Stand-in for the GAMiniJSON library: the same two calls, handed on to System.Text.Json. Objects come
// back as Dictionary<string, object>, arrays as List<object>, whole numbers as long, others as double;
// null or unreadable text gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace GAMiniJSON
{
	public static class Json
	{
		public static string Serialize(object value)
		{
			return value == null ? "null" : JsonSerializer.Serialize(value, value.GetType());
		}

		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try {
				using (JsonDocument document = JsonDocument.Parse(json)) return convert(document.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object convert(JsonElement element)
		{
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> map = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) map[property.Name] = convert(property.Value);
				return map;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) list.Add(convert(item));
				return list;
			case JsonValueKind.Number:
				long whole;
				return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}
