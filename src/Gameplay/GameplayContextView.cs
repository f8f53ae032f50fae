/*
 * Builds the gameplay context on Awake. If the scene has no EventSystem yet, it first adds one
 * with a StandaloneInputModule so UI input works.
 */
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneRen.Gameplay
{
    public class GameplayContextView : ContextView
    {
        void Awake()
        {
            if(FindObjectOfType<EventSystem>() == null)
            {
                new GameObject("EventSystem", typeof(EventSystem)).AddComponent<StandaloneInputModule>();
            }
            context = new GameplayContext(this);
        }
    }
}
