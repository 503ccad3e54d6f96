using System;

namespace MIVEFEN.LitJson
{
    /// <summary>
    /// Conditions under which a member marked with JsonIgnore is skipped
    /// </summary>
    [Flags]
    public enum JsonIgnoreWhen
    {
        /// <summary>
        /// Powers of two, so both can combine as value 3.
        /// </summary>
        Serializing = 1,
        Deserializing = 2
    }
}
