// Stands in for the MiniJSON string extension dictionaryFromJson: parses a JSON object into nested
// Dictionary<string, object> / List<object> with long or double numbers, strings, bools and nulls.
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJsonExtensions
{
	public static Dictionary<string, object> dictionaryFromJson(this string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json))
		{
			return ToObject(document.RootElement) as Dictionary<string, object>;
		}
	}

	static object ToObject(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) dict[property.Name] = ToObject(property.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number:
				long l;
				if (element.TryGetInt64(out l)) return l;
				return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
		}
		return null;
	}
}
