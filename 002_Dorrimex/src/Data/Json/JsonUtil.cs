/*
 * Object <-> JSON text on Newtonsoft.Json. Members marked with this namespace's JsonIgnore are
 * skipped both ways. JsonMapper is the name the game's config reader uses for the same reading.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dorrimex.Data.Json
{
    public static class JsonUtil
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ContractResolver = new IgnoreResolver() };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T ToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        private class IgnoreResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member.IsDefined(typeof(JsonIgnoreAttribute), true))
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }

    public static class JsonMapper
    {
        public static T ToObject<T>(string json)
        {
            return JsonUtil.ToObject<T>(json);
        }
    }
}
