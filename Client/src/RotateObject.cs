/*
 * Rotates the object each frame by the set X, Y and Z degrees, so the speed depends on frame rate.
 */
using Domain;
using UnityEngine;

public class RotateObject : BaseBehaviour
{

    public float XRotation;

    public float YRotation;

    public float ZRotation;

    void Update()
    {
        transform.Rotate(XRotation, YRotation, ZRotation);

    }
}
