/*
 * Keeps a field or property out of the JSON that JsonUtil and JsonMapper read and write.
 */
using System;

namespace Dorrimex.Data.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : System.Attribute
    {
    }
}
