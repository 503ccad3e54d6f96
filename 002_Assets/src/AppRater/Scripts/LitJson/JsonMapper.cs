using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Maps objects to and from JSON text; the JSON work is done by Newtonsoft.Json, with a contract
    /// resolver honouring JsonIgnore, JsonInclude, JsonAlias and JsonIgnoreMember
    /// </summary>
    public class JsonMapper
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new LitJsonContractResolver()
        };

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void ToJson(object obj, JsonWriter writer)
        {
            JsonSerializer.Create(settings).Serialize(writer.writer, obj);
            writer.writer.Flush();
        }

        private class LitJsonContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
                const BindingFlags nonPublic = BindingFlags.Instance | BindingFlags.NonPublic;
                foreach (MemberInfo member in type.GetFields(nonPublic).Cast<MemberInfo>().Concat(type.GetProperties(nonPublic)))
                {
                    if (member.IsDefined(typeof(JsonInclude), true))
                    {
                        JsonProperty included = CreateProperty(member, memberSerialization);
                        included.Readable = true;
                        included.Writable = true;
                        properties.Add(included);
                    }
                }

                HashSet<string> ignored = new HashSet<string>(type.GetCustomAttributes(typeof(JsonIgnoreMember), true)
                    .SelectMany(a => ((JsonIgnoreMember)a).Members));
                List<JsonProperty> result = new List<JsonProperty>();
                foreach (JsonProperty property in properties)
                {
                    if (ignored.Contains(property.UnderlyingName))
                    {
                        continue;
                    }
                    MemberInfo member = type.GetMember(property.UnderlyingName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault();
                    JsonIgnore ignore = member == null ? null : (JsonIgnore)member.GetCustomAttributes(typeof(JsonIgnore), true).FirstOrDefault();
                    if (ignore != null)
                    {
                        if ((ignore.Usage & JsonIgnoreWhen.Serializing) != 0) property.ShouldSerialize = o => false;
                        if ((ignore.Usage & JsonIgnoreWhen.Deserializing) != 0) property.ShouldDeserialize = o => false;
                    }
                    result.Add(property);

                    JsonAlias alias = member == null ? null : (JsonAlias)member.GetCustomAttributes(typeof(JsonAlias), true).FirstOrDefault();
                    if (alias != null)
                    {
                        JsonProperty aliased = CreateProperty(member, MemberSerialization.OptOut);
                        aliased.PropertyName = alias.Alias;
                        aliased.Readable = false;
                        aliased.ShouldDeserialize = property.ShouldDeserialize;
                        result.Add(aliased);
                        if (!alias.AcceptOriginal) property.ShouldDeserialize = o => false;
                    }
                }
                return result;
            }
        }
    }
}
