using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace CyneRen.Language
{
    /// <summary>
    /// A label whose text is the localised string of its key.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalisedText : View
    {
        public string Key;

        private Text text;

        public override void Init()
        {
            text = GetComponent<Text>();
        }

        public string Text
        {
            set { text.text = value; }
        }
    }

    public class LocalisedTextMediator : ViewMediator<LocalisedText>
    {
        [Inject]
        public ILocalisedStringProvider LocalisedStringProvider { get; set; }

        protected override void Start()
        {
            base.Start();

            View.Text = LocalisedStringProvider.GetLocalisedString(View.Key);
        }
    }
}
