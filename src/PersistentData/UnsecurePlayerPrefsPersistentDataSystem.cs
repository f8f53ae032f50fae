/*
 * Offers the same key-value load and save calls as the encrypting variant, but always goes
 * straight to Unity's PlayerPrefs, so the isProtected and protect flags are accepted and ignored.
 * int, float and string map to the matching PlayerPrefs calls, and every other type is stored as a
 * JsonUtility string.
 */
using UnityEngine;

namespace CyneRen.PersistentData
{
    public class UnsecurePlayerPrefsPersistentDataSystem : IPersistentDataSystem
    {
        public bool DataExists(string key, bool isProtected = false)
        {
            // Because the flag is ignored, protected and unprotected keys share one set of names.
            return PlayerPrefs.HasKey(key);
        }

        public T Load<T>(string key, bool isProtected = false)
        {
            if (DataExists(key, isProtected))
            {
                // T is matched by exact type, so long or double fall through to the JSON branch.
                if (typeof(T) == typeof(int))
                {
                    return (T) (object) PlayerPrefs.GetInt(key);
                }
                else if (typeof (T) == typeof (float))
                {
                    return (T) (object) PlayerPrefs.GetFloat(key);
                }
                else if (typeof (T) == typeof (string))
                {
                    return (T) (object) PlayerPrefs.GetString(key);
                }
                else
                {
                    try
                    {
                        var json = PlayerPrefs.GetString(key);
                        // Any exception from FromJson yields default(T), which is null for
                        // classes.
                        return JsonUtility.FromJson<T>(json);
                    }
                    catch (System.Exception)
                    {
                        return default(T);
                    }
                }
            }

            // An absent key gives default(T), e.g. 0 for int or null for string.
            return default(T);
        }

        public void Save<T>(string key, T value, bool protect = false)
        {
            if (typeof(T) == typeof(int))
            {
                PlayerPrefs.SetInt(key, (int) (object) value);
            }
            else if (typeof(T) == typeof(float))
            {
                PlayerPrefs.SetFloat(key, (float) (object) value);
            }
            else if (typeof(T) == typeof(string))
            {
                PlayerPrefs.SetString(key, (string) (object) value);
            }
            else
            {
                try
                {
                    var json = JsonUtility.ToJson(value);
                    PlayerPrefs.SetString(key, json);
                }
                catch (System.Exception)
                {
                    return;
                }
            }

            // Flushes after every successful write; the JSON failure path returns before reaching
            // this.
            PlayerPrefs.Save();
        }
    }
}
