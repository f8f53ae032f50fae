/*
 * Marks a spot where pedestrians may cross a road. It is a sphere trigger that raises
 * OnPedestrianDetected for each entering collider with a Pedestrian component. It also carries the
 * crossing path, probability and illegal flag that PedestrianNavigator reads. In the editor it
 * draws its collider as a translucent purple sphere.
 */
using UnityEngine;
using CyneRen.Gameplay.Actors;
using System;

namespace CyneRen.Gameplay.Traffic
{
    [RequireComponent(typeof(SphereCollider))]
    public class RoadCrossDetector : MonoBehaviour
    {
        // Whether is it an illegal crossing
        public bool IsIllegal;
        // Probability of pedestrians moving across detector.
        [Range(0, 1)]
        public float CrossingProbability = 0.5f;

        public delegate void PedestrianDetectedHandler(Pedestrian pedestrian);
        public event PedestrianDetectedHandler OnPedestrianDetected;
        public NavigationPath CrossingPath;

        private void OnTriggerEnter(Collider other)
        {
            Pedestrian pedestrian = other.GetComponent<Pedestrian>();
            if (pedestrian != null && OnPedestrianDetected != null)
            {
                OnPedestrianDetected(pedestrian);
            }
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(0.5f, 0f, 0.5f, 0.5f);
            Gizmos.DrawSphere(transform.TransformPoint(GetComponent<SphereCollider>().center), GetComponent<SphereCollider>().radius);
        }
    }
}
