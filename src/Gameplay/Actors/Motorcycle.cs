/*
 * At Start, dresses the rider with one random helmet and one random body, plus a vest about half
 * the time. Each piece is instantiated and parented under Rider. The helmet can later be hidden or
 * shown again, and the class lists the nine violations a motorcycle can receive.
 */
using CyneRen.Configuration;
using System.Collections.Generic;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class Motorcycle : MotorVehicle
    {
        [Header("Rider")]
        public GameObject Rider;
        public GameObject[] HelmetPrefabs;
        private GameObject helmet;
        public GameObject[] RiderBodyPrefabs;
        private GameObject riderBody;
        public GameObject[] VestPrefabs;
        private GameObject vest;

        private void Start()
        {
            if (Rider != null)
            {
                // A null array skips that piece. An assigned array must hold at least one prefab,
                // because the random pick indexes it directly.
                if(HelmetPrefabs != null)
                {
                    helmet = Instantiate(HelmetPrefabs[UnityEngine.Random.Range(0, HelmetPrefabs.Length)]);
                    if(helmet != null)
                    {
                        // With worldPositionStays set to false, the prefab's own position,
                        // rotation and scale become offsets relative to Rider.
                        helmet.transform.SetParent(Rider.transform, false);
                    }
                }

                if(RiderBodyPrefabs != null)
                {
                    // Body
                    riderBody = Instantiate(RiderBodyPrefabs[UnityEngine.Random.Range(0, RiderBodyPrefabs.Length)]);
                    if(riderBody != null)
                    {
                        riderBody.transform.SetParent(Rider.transform, false);
                    }
                }

                // Vest
                if (VestPrefabs != null && UnityEngine.Random.Range(0f, 1f) < 0.5)
                {
                    vest = Instantiate(VestPrefabs[UnityEngine.Random.Range(0, VestPrefabs.Length)]);
                    if (vest != null)
                    {
                        vest.transform.SetParent(Rider.transform, false);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the helmet instead of destroying it, so PutOnHelmet can show the same one again.
        /// Both methods do nothing if no helmet was created.
        /// </summary>
        public void RemoveHelmet()
        {
            if(helmet != null)
            {
                helmet.SetActive(false);
            }
        }

        public void PutOnHelmet()
        {
            if(helmet != null)
            {
                helmet.SetActive(true);
            }
        }

        public override List<ViolationType> GetApplicableViolations()
        {
            List<ViolationType> violations = new List<ViolationType>();

            violations.Add(ViolationType.DrivingOnHardShoulder);
            violations.Add(ViolationType.ExhaustSmoke);
            violations.Add(ViolationType.FollowingTooClosely);
            violations.Add(ViolationType.IgnoreEmergencyVehicles);
            violations.Add(ViolationType.IgnoreRedVehicle);
            violations.Add(ViolationType.MotorcycleOnPavement);
            violations.Add(ViolationType.MotorcycleWrongDirection);
            violations.Add(ViolationType.NoHelmetRider);
            violations.Add(ViolationType.SpeedLimitViolation);

            return violations;
        }
    }
}
