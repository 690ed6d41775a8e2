/*
 * Collects every child WheelCollider and, when wheelShape is set, parents a copy of it under each.
 * Each frame it steers the front wheels and drives the rear wheels from the input axes, then
 * copies each collider's world pose onto its visual.
 */
using UnityEngine;

public class RearWheelDrive : MonoBehaviour
{
    public GameObject wheelShape;
    private WheelCollider[] wheels;

    public float maxAngle = 30f;

    public float maxTorque = 300f;

    public void Start()
    {
        wheels = GetComponentsInChildren<WheelCollider>();

        for (int i = 0; i < wheels.Length; ++i)
        {
            var wheel = wheels[i];

            // create wheel shapes only when needed
            if (wheelShape != null)
            {
                var ws = Instantiate(wheelShape);
                ws.transform.parent = wheel.transform;
                // Scale is reset after parenting so the copy keeps its own size.
                ws.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    public void Update()
    {
        // The axes range from -1 to 1, so with the defaults steering spans ±30 degrees and torque
        // spans ±300.
        float angle = maxAngle * Input.GetAxis("Horizontal");
        float torque = maxTorque * Input.GetAxis("Vertical");

        foreach (var wheel in wheels)
        {
            // Wheels ahead of the body's local origin count as front wheels, and those behind it
            // as rear wheels. A wheel at exactly z = 0 gets neither steering nor torque.
            if (wheel.transform.localPosition.z > 0)
                wheel.steerAngle = angle;

            if (wheel.transform.localPosition.z < 0)
                wheel.motorTorque = torque;

            // A visual is only moved when copies were created in Start, so a null wheelShape
            // leaves the wheels unrendered by this script.
            if (wheelShape)
            {
                Quaternion q;
                Vector3 p;
                wheel.GetWorldPose(out p, out q);

                // assume that the only child of the wheelcollider is the wheel shape
                Transform shapeTransform = wheel.transform.GetChild(0);
                shapeTransform.position = p;
                shapeTransform.rotation = q;
            }
        }
    }
}
