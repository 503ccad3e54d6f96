using System;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Attribute to set special handling when serializing and deserializing JSON
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnore : Attribute
    {
        /// <summary>
        /// Marks property or field as ignored in both serialization and deserialization
        /// </summary>
        public JsonIgnore()
        {
            // The two flags combine, so this ignores the member in both directions.
            Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
        }

        /// <summary>
        /// Marks property or field as ignored when requested condition is met
        /// </summary>
        /// <param name="usage">Condition for serializers or deserializers</param>        
        public JsonIgnore(JsonIgnoreWhen usage)
        {
            // Pass a single flag to ignore the member in one direction only.
            Usage = usage;
        }

        /// <summary>
        /// Condition for serializers or deserializers to ignore property or field
        /// </summary>
        public JsonIgnoreWhen Usage { get; private set; }
    }
}
