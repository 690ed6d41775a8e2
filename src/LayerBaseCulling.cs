using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LayerBaseCulling : MonoBehaviour {

    public float[] layerDistances;

    void Start () {

        Camera c = GetComponent<Camera>();
        // Indexed by layer number. A 0 entry uses the camera's far clip plane.
        c.layerCullDistances = layerDistances;
    }

    void Update () {
    }
}
