// Stand-in for ZPlayerPrefs, encrypted PlayerPrefs: key names and values are stored in Unity's PlayerPrefs as
// Base64 AES-CBC ciphertext (key names with a fixed derived IV so a name always maps to the same stored key,
// values with a random IV stored in front), under a key derived by PBKDF2 from a password and salt.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static byte[] aesKey, keyIv;

    public static void Initialize(string password, string salt)
    {
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(salt),
            10000, HashAlgorithmName.SHA256, 48);
        aesKey = derived.AsSpan(0, 32).ToArray();
        keyIv = derived.AsSpan(32, 16).ToArray();
    }

    public static bool HasKey(string key) { return PlayerPrefs.HasKey(EncryptKey(key)); }

    public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
    public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", CultureInfo.InvariantCulture)); }

    public static void SetString(string key, string value)
    {
        byte[] iv = RandomNumberGenerator.GetBytes(16);
        byte[] cipher;
        using (var aes = Cipher()) cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
        byte[] stored = new byte[16 + cipher.Length];
        iv.CopyTo(stored, 0);
        cipher.CopyTo(stored, 16);
        PlayerPrefs.SetString(EncryptKey(key), Convert.ToBase64String(stored));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        int value;
        string s = Read(key);
        return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        float value;
        string s = Read(key);
        return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return Read(key) ?? defaultValue;
    }

    private static string Read(string key)
    {
        string storedKey = EncryptKey(key);
        if (!PlayerPrefs.HasKey(storedKey)) return null;
        try
        {
            byte[] stored = Convert.FromBase64String(PlayerPrefs.GetString(storedKey));
            using (var aes = Cipher()) return Encoding.UTF8.GetString(aes.DecryptCbc(stored.AsSpan(16), stored.AsSpan(0, 16)));
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return null;
        }
    }

    private static string EncryptKey(string key)
    {
        using (var aes = Cipher()) return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(key), keyIv));
    }

    private static Aes Cipher()
    {
        if (aesKey == null) throw new InvalidOperationException("ZPlayerPrefs.Initialize must be called first");
        var aes = Aes.Create();
        aes.Key = aesKey;
        return aes;
    }
}
