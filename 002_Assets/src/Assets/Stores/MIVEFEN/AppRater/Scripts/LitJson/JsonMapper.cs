using Newtonsoft.Json;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Maps objects to and from JSON text; the JSON work is done by Newtonsoft.Json
    /// </summary>
    public class JsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static void ToJson(object obj, JsonWriter writer)
        {
            // CreateDefault applies JsonConvert's default settings. The flush makes the text reach
            // the StringBuilder before return.
            JsonSerializer.CreateDefault().Serialize(writer.writer, obj);
            writer.writer.Flush();
        }
    }
}
