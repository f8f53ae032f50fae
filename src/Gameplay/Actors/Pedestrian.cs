/*
 * Pedestrian actor whose only behaviour is listing its two possible violations: not using a
 * footbridge and walking on the road.
 */
using CyneRen.Configuration;
using System.Collections.Generic;
using UnityEngine;

namespace CyneRen.Gameplay.Actors
{
    public class Pedestrian : Actor
    {
        public override List<ViolationType> GetApplicableViolations()
        {
            List<ViolationType> violations = new List<ViolationType>();

            violations.Add(ViolationType.PedestrianNotUsingFootbridge);
            violations.Add(ViolationType.PedestrianWalksOnRoad);

            return violations;
        }
    }
}
