/*
 * Asset pairing one violation type with the Sprite used as its icon.
 */
using UnityEngine;

namespace CyneRen.Configuration
{
    public class ViolationData : ScriptableObject
    {
        public ViolationType Type;
        public Sprite Icon;
    }
}
