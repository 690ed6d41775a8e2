/*
 * Each physics step, keeps this wheel mesh at the ground contact height reported by its
 * WheelCollider. It also switches off the collider's particle emission when the wheel is not
 * slipping or not grounded.
 */
using UnityEngine;

public class TireToWheel : MonoBehaviour
{

    public WheelCollider wheelCollider;


    void Start()
    {
        // The collider's object must carry a ParticleSystem, which is read here and on every step.
        wheelCollider.GetComponent<ParticleSystem>().emissionRate = 500;
    }

    void FixedUpdate()
    {
        UpdateWheelHeight(transform, wheelCollider);

    }

    void UpdateWheelHeight(Transform wheelTransform, WheelCollider collider)
    {
        Vector3 localPosition = wheelTransform.localPosition;

        WheelHit hit;
        if (collider.GetGroundHit(out hit))
        {


            // The contact point is taken into the collider's local space, and the mesh sits one
            // radius above it.
            localPosition.y = collider.transform.InverseTransformPoint(hit.point).y + collider.radius;




            // Emission stops only when both forward and sideways slip are below the extremum of
            // their friction curves.
            if (Mathf.Abs(hit.forwardSlip) < wheelCollider.forwardFriction.extremumSlip
                && Mathf.Abs(hit.sidewaysSlip) < wheelCollider.sidewaysFriction.extremumSlip)
                wheelCollider.GetComponent<ParticleSystem>().enableEmission = false;




        }
        else
        {
            // Off the ground, the mesh moves 5% of the way toward full suspension extension each
            // step, so it drops gradually.
            localPosition = Vector3.Lerp(localPosition, -Vector3.up * collider.suspensionDistance, 0.05f);
            wheelCollider.GetComponent<ParticleSystem>().enableEmission = false;
        }
        wheelTransform.localPosition = localPosition;
    }

}
