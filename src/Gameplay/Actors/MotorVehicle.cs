/*
 * Vehicle subclass that only adds a reference to an exhaust smoke GameObject. Car and Motorcycle
 * both inherit it.
 */
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class MotorVehicle : Vehicle
    {
        [Header("Exhaust")]
        public GameObject ExhaustSmoke;
    }
}
