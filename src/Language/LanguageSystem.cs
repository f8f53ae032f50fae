/*
 * Loads the localised strings shipped as the Localisation/Strings text asset once, when
 * constructed, and answers lookups by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyneRen.Language
{
    public class LanguageSystem : ILanguageSettingsManager, ILocalisedStringProvider
    {
        private const string StringsAssetPath = "Localisation/Strings";

        private readonly Dictionary<string, string> localisedStrings = new Dictionary<string, string>();

        public LanguageSystem()
        {
            TextAsset stringsAsset = Resources.Load<TextAsset>(StringsAssetPath);
            if (stringsAsset != null)
            {
                foreach (LocalisedString localisedString in JsonUtility.FromJson<LocalisedStringCollection>(stringsAsset.text).Strings)
                {
                    localisedStrings[localisedString.Key] = localisedString.Value;
                }
            }
        }

        /// <summary>
        /// A key with no string is answered with the key itself, so a missing string shows as its
        /// key instead of failing.
        /// </summary>
        public string GetLocalisedString(string key)
        {
            string value;
            return key != null && localisedStrings.TryGetValue(key, out value) ? value : key;
        }
    }

    [Serializable]
    public class LocalisedString
    {
        public string Key;
        public string Value;
    }

    [Serializable]
    public class LocalisedStringCollection
    {
        public LocalisedString[] Strings;
    }
}
