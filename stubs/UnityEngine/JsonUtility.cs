// Stand-in for Unity's UnityEngine.JsonUtility (fields included, as Unity serializes them), on System.Text.Json.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return JsonSerializer.Deserialize(json, type, compact);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
