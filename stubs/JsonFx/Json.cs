// Stands in for JsonFx.Json (JsonReader, JsonWriter): objects to and from JSON by their public
// fields and read-write properties, enums by name; the work is handed on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace JsonFx.Json
{
	static class JsonFxOptions
	{
		public static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			IgnoreReadOnlyProperties = true,
			IgnoreReadOnlyFields = true,
			Converters = { new JsonStringEnumConverter() }
		};
	}

	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return JsonSerializer.Deserialize<T>(value, JsonFxOptions.options);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), JsonFxOptions.options);
		}
	}
}
