/*
 * Asset holding one city's name, icon and order value, edited in the inspector.
 */
using UnityEngine;

namespace CyneRen.Configuration
{
    public class CityData : ScriptableObject
    {
        public string CityName;
        public Sprite Icon;
        public int Order;
    }
}
