using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneRen.App
{
    /// <summary>
    /// The App scene's root: creates the AppContext, which binds the shared services and adds the
    /// menu scene.
    /// </summary>
    public class AppContextView : ContextView
    {
        /// <summary>
        /// As in a level, the menu's UI needs an EventSystem; one is made only when none is there.
        /// </summary>
        void Awake()
        {
            if (FindObjectOfType<EventSystem>() == null)
            {
                new GameObject("EventSystem", typeof(EventSystem)).AddComponent<StandaloneInputModule>();
            }
            context = new AppContext(this);
        }
    }
}
