using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyneRen.UI
{
    /// <summary>
    /// A Button that keeps an on/off state: each click flips IsOn, then raises OnClick. The
    /// button's Image shows the on or the off sprite of the state.
    /// </summary>
    [RequireComponent(typeof(Button), typeof(Image))]
    public class ToggleButton : MonoBehaviour
    {
        public UnityEvent OnClick = new UnityEvent();

        [SerializeField] private Sprite onSprite;
        [SerializeField] private Sprite offSprite;

        private bool isOn;

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;
                GetComponent<Image>().sprite = isOn ? onSprite : offSprite;
            }
        }

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            IsOn = !IsOn;
            OnClick.Invoke();
        }
    }
}
