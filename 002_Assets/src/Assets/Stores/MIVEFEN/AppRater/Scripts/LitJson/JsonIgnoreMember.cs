using System;
using System.Collections.Generic;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Attribute to set special handling of the class' properties and fields when serializing and deserializing JSON
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class JsonIgnoreMember : Attribute
    {
        /// <summary>
        /// Ignores member where its name (or names) are equal to the parameter's values
        /// </summary>
        /// <param name="members">Name of the property or field to ignore</param>
        public JsonIgnoreMember(params string[] members)
            : this((ICollection<string>)members)
        { }

        /// <summary>
        /// Ignores member where its name is present in the collection
        /// </summary>
        /// <param name="members">A list of property or field names to ignore</param>
        public JsonIgnoreMember(ICollection<string> members)
        {
            // Copied into a HashSet, so duplicate names collapse and matching is by exact,
            // case-sensitive name. A null collection throws ArgumentNullException.
            this.Members = new HashSet<string>(members);
        }

        /// <summary>
        /// List of property and field names to ignore
        /// </summary>
        public HashSet<string> Members { get; private set; }
    }
}
