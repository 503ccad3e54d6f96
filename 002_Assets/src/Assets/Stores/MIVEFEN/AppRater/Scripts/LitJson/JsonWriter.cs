/*
 * Adapter offering LitJson-named writing calls over Newtonsoft's JsonTextWriter, which writes into
 * the caller's StringBuilder through a StringWriter. Each write flushes, so the builder holds all
 * text written so far after every call. JsonMapper.ToJson serializes through the same inner
 * writer. PrettyPrint switches between indented and unindented output.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Writes JSON text into a StringBuilder (backed by Newtonsoft.Json's JsonTextWriter)
    /// </summary>
    public class JsonWriter
    {
        internal readonly JsonTextWriter writer;

        public JsonWriter(StringBuilder sb)
        {
            writer = new JsonTextWriter(new StringWriter(sb));
        }

        public bool PrettyPrint
        {
            get { return writer.Formatting == Formatting.Indented; }
            set { writer.Formatting = value ? Formatting.Indented : Formatting.None; }
        }

        public void WritePropertyName(string name) { writer.WritePropertyName(name); writer.Flush(); }
        public void Write(string value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(long value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(bool value) { writer.WriteValue(value); writer.Flush(); }
        public void Write(double value) { writer.WriteValue(value); writer.Flush(); }
    }
}
