// Stand-in for Unity's UnityEngine.JsonUtility.FromJson (public fields, as Unity reads them), on System.Text.Json.
using System;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Reads public fields only; Unity also fills private fields marked SerializeField.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
