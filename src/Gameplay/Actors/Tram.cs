using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class Tram : Car
    {
        /// <summary>
        /// Left empty so trams never raise OnClicked and cannot be selected.
        /// </summary>
        protected override void OnMouseDown()
        {
            // NOTE: Tram is always innocent.
        }
    }
}
