// Stand-in for RtsCamera, the strategy-game camera: it looks at LookAt from Distance away, tilted down by
// Tilt degrees, keeping LookAt inside MinBounds..MaxBounds and Distance inside MinDistance..MaxDistance.
using System;
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
    public Vector3 LookAt;
    public float Distance = 20f;
    public float MinDistance = 5f;
    public float MaxDistance = 50f;
    public Vector3 MinBounds = new Vector3(-100f, -100f, -100f);
    public Vector3 MaxBounds = new Vector3(100f, 100f, 100f);
    public float Tilt = 45f;

    public void AddToPosition(float dx, float dy, float dz)
    {
        LookAt = LookAt + new Vector3(dx, dy, dz);
        Clamp();
    }

    private void Clamp()
    {
        LookAt = new Vector3(Mathf.Clamp(LookAt.x, MinBounds.x, MaxBounds.x),
            Mathf.Clamp(LookAt.y, MinBounds.y, MaxBounds.y),
            Mathf.Clamp(LookAt.z, MinBounds.z, MaxBounds.z));
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);
    }

    private void Update()
    {
        Clamp();
        double tilt = Tilt * Math.PI / 180.0;
        transform.position = LookAt + new Vector3(0f, (float)Math.Sin(tilt), -(float)Math.Cos(tilt)) * Distance;
    }
}
