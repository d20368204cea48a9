// Stand-in for LitJson (JSON library): JsonMapper, parsing through System.Text.Json
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        // Fills the public fields and properties of T from the JSON, as LitJson does (enums by name or number).
        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        public static JsonData ToObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return new JsonData(document.RootElement.Clone());
        }
    }
}
