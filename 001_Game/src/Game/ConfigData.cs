/*
 * Loads a Unity text resource in the constructor, parses it once into a JSON object, and then
 * serves reads by top-level key. Callers can get raw objects and arrays, a single value cast to a
 * type, or typed objects and arrays mapped through JsonMapper by turning each node back into JSON
 * text.
 */
using Dorrimex.Data.Json;
using Dorrimex.Util;

namespace Game
{
    public class ConfigData
    {
        public ConfigData(string resPath)
        {
            ResourcePath = resPath;
            Text = UnityEngine.Resources.Load<UnityEngine.TextAsset>(ResourcePath).text;
            Json = JObject.OptParse(Text);
        }

        public string ResourcePath { get; private set; }

        public string Text { get; private set; }

        public JObject Json { get; private set; }

        public JObject GetJObject(string key)
        {
            return Json[key].AsObject();
        }

        public JArray GetJArray(string key)
        {
            return Json[key].AsArray();
        }

        public T[] GetArray<T>(string key)
        {
            // Each element is written back out as JSON text and mapped on its own. The result has
            // the same length and order as the JSON array.
            JArray jArray = GetJArray(key);
            T[] retArray = new T[jArray.Count];

            for (int i = 0; i < jArray.Count; i++)
            {
                string jsonContent = jArray[i].ToString();
                T obj = JsonMapper.ToObject<T>(jsonContent);
                retArray[i] = obj;
            }

            return retArray;
        }

        public T GetValue<T>(string key)
        {
            return ObjectExtension.CastType<T>(Json[key].AsValue());
        }

        public T GetObject<T>(string key)
        {
            string jsonContent = Json[key].ToString();
            return JsonMapper.ToObject<T>(jsonContent);
        }
    }

}
