/*
 * Persists settings objects as JSON in PlayerPrefs, keyed by type name. Save writes the instance
 * under its runtime type's name, and Load<T> reads the entry back, returning null when parsing
 * fails.
 */
using UnityEngine;

namespace Obveza.Utility
{
    public class BaseSettings
    {

        public static BaseSettings Load<T>()
        {
            // A missing key yields an empty string, which Import then parses.
            string content = PlayerPrefs.GetString(GetKey<T>(), string.Empty);
            T prevSettings = Import<T>(content);
            if (prevSettings != null)
            {
                return prevSettings as BaseSettings;
            }
            return null;
        }

        public static string LoadJSON<T>()
        {
            string content = PlayerPrefs.GetString(GetKey<T>(), string.Empty);
            return content;
        }

        public static string GetKey<T>()
        {
            string result = typeof(T).ToString();
            return result;
        }

        public void Save()
        {
            // The key comes from the runtime type, so it matches GetKey<T>() only when Load is
            // called with that same T.
            PlayerPrefs.SetString(GetType().ToString(), Export());
            PlayerPrefs.Save();
        }

        private string Export()
        {
            return JsonUtility.ToJson(this);
        }

        private static T Import<T>(string content)
        {
            try
            {
                T result = JsonUtility.FromJson<T>(content);
                return result;
            }
            catch
            {
                // Parse errors fall back to default(T), which Load turns into null.
                return default(T);
            }
        }

    }
}
