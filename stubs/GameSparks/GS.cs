/*
 * Stands in for the game's back end (a hosted game-backend service) and its client SDK: GS says
 * whether the back end can be reached, GSData holds the data of an answer.
 */
using System.Collections.Generic;

namespace GameSparks.Core
{
    public static class GS
    {
        // The in-process back end is reachable while its gift catalogue is found beside the program.
        public static bool Available
        {
            get { return BackEnd.CatalogueExists; }
        }
    }

    // Named values of an answer: strings, numbers and lists of nested GSData.
    public class GSData
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public IEnumerable<string> Keys
        {
            get { return values.Keys; }
        }

        public GSData Add(string key, object value)
        {
            values[key] = value;
            return this;
        }

        public string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }

        public int? GetInt(string key)
        {
            object value;
            if (values.TryGetValue(key, out value) && value is int)
            {
                return (int)value;
            }
            return null;
        }

        public List<GSData> GetGSDataList(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as List<GSData> : null;
        }
    }
}
