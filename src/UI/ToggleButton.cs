using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CyneRen.UI
{
    /// <summary>
    /// A Button that keeps an on/off state: each click flips IsOn, then raises OnClick.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ToggleButton : MonoBehaviour
    {
        public UnityEvent OnClick = new UnityEvent();

        public bool IsOn { get; set; }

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
