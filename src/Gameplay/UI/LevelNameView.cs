/*
 * Displays the level name on the Text beside it; LevelName is write-only, and Init must run first
 * because it fetches the Text.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace CyneRen.Gameplay.UI
{
    [UnityEngine.RequireComponent(typeof(Text))]
    public class LevelNameView : View
    {
        private Text levelNameText;

        public override void Init()
        {
            levelNameText = GetComponent<Text>();
        }

        public string LevelName
        {
            set
            {
                levelNameText.text = value;
            }
        }
    }
}
