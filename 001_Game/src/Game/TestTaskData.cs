/*
 * Sample type for the "Task" array in the Config/Task resource. Test loads it through
 * ConfigData.GetArray and logs each Key and Value. TestValue is excluded from JSON mapping.
 */
using UnityEngine;
using Dorrimex;
using Dorrimex.Data.Json;

namespace Game
{
    public class TestTaskData
    {
        public string Key;
        public int Value;
        [JsonIgnore]
        public bool TestValue;


        public static void Test()
        {
            ConfigData configData = new ConfigData("Config/Task");
            TestTaskData[] dataArray = configData.GetArray<TestTaskData>("Task");
            foreach (TestTaskData data in dataArray)
            {
                Debug.LogError(data.Key + "\t" + data.Value);
            }
        }

    }
}
