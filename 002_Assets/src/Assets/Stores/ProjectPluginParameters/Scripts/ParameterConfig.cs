using System;
using System.Collections.Generic;
using System.Text;
using MIVEFEN.LitJson;

namespace MIVEFEN.ProjectPluginParameters
{
    /// <summary>
    /// Wrapper for seeing/accessing a dictionary of parameters with a built in function for getting the
    /// parameter at a specific key, with an exception being thrown in the event that key does not exist.
    /// </summary>
    [Serializable]
    public class ParameterConfig
    {

        /// <summary>
        /// Public field so LitJson maps it to and from JSON.
        /// </summary>
        public Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// Get parameter at specific key, assuming it's actually there
        /// </summary>
        /// <param name="key"></param>
        /// <exception cref="KeyNotFoundException"></exception>
        public string Get(string key)
        {
            if (!parameters.ContainsKey(key))
            {
            }
            return parameters[key];
        }

        /// <summary>
        /// Check if the specified key exists
        /// </summary>
        /// <param name="key"></param>
        public bool Has(string key)
        {
            return parameters.ContainsKey(key);
        }
        
        /// <summary>
        /// Try get the value at the specified key, not throwing an exception if it doesn't exist
        /// </summary>
        public bool TryGet(string key,out string result)
        {
            return parameters.TryGetValue(key,out result);
        }

        /// <summary>
        /// Get all parameters meeting a specified condition
        /// </summary>
        public Dictionary<string,string> GetAll(Predicate<string> predicate)
        {
            Dictionary<string,string> all = new Dictionary<string, string>();
            if (predicate != null)
            {
                foreach (var p in parameters)
                {
                    if (predicate(p.Key))
                    {
                        all[p.Key] = p.Value;
                    }
                }
            }
            return all;
        }

        /// <summary>
        /// Replaces all parameters.
        /// </summary>
        public void SetParams(Dictionary<string,string> parameters)
        {
            // Stored by reference, so later changes to the passed dictionary show up here. Passing
            // null makes the other members throw.
            this.parameters = parameters;
        }

        public string GetDebugString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var p in parameters)
            {
                // One tab-indented "key: value" line per entry.
                sb.Append("\t").Append(p.Key).Append(": ").Append(p.Value).AppendLine();
            }
            return sb.ToString();
        }

        public static ParameterConfig FromJson(string text)
        {
            return JsonMapper.ToObject<ParameterConfig>(text);
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            JsonWriter jw = new JsonWriter(sb);
            jw.PrettyPrint = true;
            // Pretty-printed, with the dictionary written under the "parameters" field name.
            JsonMapper.ToJson(this,jw);
            return sb.ToString();
        }
    }
}
