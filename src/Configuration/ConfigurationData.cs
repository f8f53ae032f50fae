/*
 * Loads every ViolationData and LevelData asset under the Data/Violations and Data/Levels resource
 * folders once, when constructed. It indexes them by violation type and by level number, so other
 * code can look them up directly.
 */
using CyneRen.Configuration;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CyneRen.Configuration
{
    public class ConfigurationData
    {
        public Dictionary<ViolationType, ViolationData> ViolationData { get; private set; }
        public Dictionary<int, LevelData> Levels { get; private set; }
        
        public ConfigurationData()
        {
            LoadConfiguration();
        }

        private void LoadConfiguration()
		{
            // Prepare violation icons
            ViolationData[] violationsConf = Resources.LoadAll<ViolationData>("Data/Violations");
            ViolationData = new Dictionary<ViolationType, ViolationData>();
            foreach (ViolationData violationData in violationsConf)
            {
                // The indexer overwrites instead of throwing as Add would, so if two assets share
                // a Type or LevelNo, whichever LoadAll returns last wins.
                ViolationData[violationData.Type] = violationData;
            }

            // Prepare levels
            LevelData[] levelConfig = Resources.LoadAll<LevelData>("Data/Levels");
            Levels = new Dictionary<int, LevelData>();
            foreach (LevelData level in levelConfig)
            {
                Levels[level.LevelNo] = level;
                // A level with no violation array gets an empty one, so callers can loop over
                // Violations without a null check.
                if (level.Violations == null)
                {
                    level.Violations = new ViolationData[0];
                }
			}
		}
    }
}
