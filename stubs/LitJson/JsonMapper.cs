// Stand-in for LitJson (JSON library): JsonMapper, parsing through System.Text.Json
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
                return new JsonData(document.RootElement.Clone());
        }
    }
}
