/*
 * Stores and reads int, float, string and JSON-serialised values under string keys, sending each
 * call to ZPlayerPrefs or to Unity's PlayerPrefs depending on the protect flag. The constructor
 * initialises ZPlayerPrefs, so protected calls depend on an instance having been built first. Load
 * and Save pick the storage call by comparing typeof(T) with the three primitive types, and any
 * other type round-trips as a JSON string.
 */
using UnityEngine;

namespace CyneRen.PersistentData
{
	/// <summary>
	/// This implementation is more secure than unity's built in one since it encrypts the data saved
	/// </summary>
	public class PlayerPrefsPersistentDataSystem : IPersistentDataSystem
	{
		const string EncryptionPassword = "ENCRYPTION_PASSWORD_PLACEHOLDER";
		const string EncryptionSalt = "ENCRYPTION_SALT_PLACEHOLDER";

		public PlayerPrefsPersistentDataSystem()
		{
			ZPlayerPrefs.Initialize(EncryptionPassword, EncryptionSalt);
		}

		public bool DataExists(string key, bool isProtected = false)
		{
			// The flag only chooses which store is asked, so it should match the flag passed to
			// Save for that key.
			return isProtected? ZPlayerPrefs.HasKey(key) : PlayerPrefs.HasKey(key);
		}

		public T Load<T>(string key, bool isProtected = false)
		{
			if (DataExists(key, isProtected))
			{
				if (typeof(T) == typeof(int))
				{
					// The (T)(object) round trip is how a concrete int is returned as the generic
					// T; the cast succeeds only because the typeof check above proved T is int.
					return isProtected? (T) (object) ZPlayerPrefs.GetInt(key) : (T) (object) PlayerPrefs.GetInt(key);
				}
				else if (typeof(T) == typeof(float))
				{
					return isProtected ? (T) (object) ZPlayerPrefs.GetFloat(key) : (T) (object) PlayerPrefs.GetFloat(key);
				}
				else if (typeof(T) == typeof(string))
				{
					return isProtected ? (T) (object) ZPlayerPrefs.GetString(key) : (T) (object) PlayerPrefs.GetString(key);
				}
				else
				{
					// Any other T goes through JsonUtility, and a parse failure returns default(T)
					// instead of throwing.
					try
					{
						var json = isProtected? ZPlayerPrefs.GetString(key) : PlayerPrefs.GetString(key);
						return JsonUtility.FromJson<T>(json);
					}
					catch (System.Exception)
					{
						return default(T);
					}
				}
			}

			// A missing key also yields default(T), e.g. 0 for int, so callers need DataExists to
			// tell an absent key from a stored zero.
			return default(T);
		}

		public void Save<T>(string key, T value, bool protect = false)
		{
			if (typeof(T) == typeof(int))
			{
				if (protect) ZPlayerPrefs.SetInt(key, (int) (object) value);
				else PlayerPrefs.SetInt(key, (int) (object) value);
			}
			else if (typeof(T) == typeof(float))
			{
				if (protect) ZPlayerPrefs.SetFloat(key, (float) (object) value);
				else PlayerPrefs.SetFloat(key, (float) (object) value);
			}
			else if (typeof(T) == typeof(string))
			{
				if (protect) ZPlayerPrefs.SetString(key, (string) (object) value);
				else PlayerPrefs.SetString(key, (string) (object) value);
			}
			else
			{
				try
				{
					var json = JsonUtility.ToJson(value);
					if (protect) ZPlayerPrefs.SetString(key, json);
					else PlayerPrefs.SetString(key, json);
				}
				catch (System.Exception)
				{
					// On a serialisation failure this returns before PlayerPrefs.Save, so nothing
					// is flushed.
					return;
				}
			}

			PlayerPrefs.Save();
		}
	}
}
