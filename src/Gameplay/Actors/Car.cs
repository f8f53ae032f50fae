/*
 * A motor vehicle that adds horn and loud-music effects. Each effect is a child GameObject
 * switched on or off, and the class lists the violations a car can receive.
 */
using CyneRen.Configuration;
using System.Collections.Generic;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class Car : MotorVehicle
    {
        [Header("Horn")]
        public GameObject Horn;

        /// <summary>
        /// The start and stop methods do nothing when their object is unassigned, so a prefab
        /// without a horn or music object still works.
        /// </summary>
        public void StartHorn()
        {
            if (Horn != null)
            {
                Horn.SetActive(true);
            }
        }

        public void StopHorn()
        {
            if (Horn != null)
            {
                Horn.SetActive(false);
            }
        }

        [Header("Loud Music")]
        public GameObject LoudMusic;

        public void StartLoudMusic()
        {
            if (LoudMusic != null)
            {
                LoudMusic.SetActive(true);
            }
        }

        public void StopLoudMusic()
        {
            if (LoudMusic != null)
            {
                LoudMusic.SetActive(false);
            }
        }

        /// <summary>
        /// Builds a new list of 16 violation types on every call, so a caller can change the list
        /// without affecting other callers.
        /// </summary>
        public override List<ViolationType> GetApplicableViolations()
        {
            List<ViolationType> violations = new List<ViolationType>();

            violations.Add(ViolationType.BrakeLightFault);
            violations.Add(ViolationType.DangerousLaneChanging);
            violations.Add(ViolationType.DrivingOnHardShoulder);
            violations.Add(ViolationType.DrunkDriver);
            violations.Add(ViolationType.ExhaustSmoke);
            violations.Add(ViolationType.FollowingTooClosely);
            violations.Add(ViolationType.HeadlightFault);
            violations.Add(ViolationType.IgnoreEmergencyVehicles);
            violations.Add(ViolationType.IgnoreRedVehicle);
            violations.Add(ViolationType.IllegalHorn);
            violations.Add(ViolationType.IllegalParking);
            violations.Add(ViolationType.IllegalUTurn);
            violations.Add(ViolationType.LoudMusic);
            violations.Add(ViolationType.SpeedLimitViolation);
            violations.Add(ViolationType.TurningFromOuterLane);
            violations.Add(ViolationType.TurningWithoutSignal);
            
            return violations;
        }
    }
}
