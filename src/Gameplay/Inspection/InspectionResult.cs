/*
 * Pairs a ViolationType with a success flag; both fields are readonly, so the value cannot change
 * after construction.
 */
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Inspection
{
    public struct InspectionResult
    {
        public readonly ViolationType ViolationType;
        public readonly bool Successful;

        public InspectionResult(ViolationType violationType, bool successful)
        {
            ViolationType = violationType;
            Successful = successful;
        }
    }
}
