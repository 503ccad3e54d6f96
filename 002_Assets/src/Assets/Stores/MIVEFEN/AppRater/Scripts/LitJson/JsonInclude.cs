using System;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Attribute when used on a class' property or field, it will include it to serialization or deserialization 
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonInclude : Attribute
    {
        /// <summary>
        /// Initializes an instance
        /// </summary>
        public JsonInclude()
        {
        }
    }

    /// <summary>
    /// Attribute to provide alternative property names for deserialization
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonAlias : Attribute
    {
        /// <summary>
        /// Initializes an instance
        /// </summary>
        /// <param name="aliasName">Alternate name for deserialization</param>
        /// <param name="acceptOriginalName">(optional) keeps original name to be used for deserialization</param>
        public JsonAlias(string aliasName, bool acceptOriginalName = false)
        {
            // Stored as given; a null or empty alias is not rejected here.
            Alias = aliasName;
            // This defaults to false, so the alias replaces the original name unless the caller
            // opts in.
            AcceptOriginal = acceptOriginalName;
        }

        /// <summary>
        /// Alternate name for deserialization
        /// </summary>
        /// <value>Text</value>
        public string Alias { get; private set; }

        /// <summary>
        /// Flag to keep original name of deserialization
        /// </summary>
        /// <value>If set to <c>true</c> accept original name.</value>
        public bool AcceptOriginal { get; private set; }
    }
}
