/*
 * Applies per-layer culling distances to this camera once at Start, where a zero entry falls back
 * to the far clip plane.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LayerBaseCulling : MonoBehaviour {

    public float[] layerDistances;

    void Start () {

        GetComponent<Camera>().layerCullDistances = layerDistances;
    }

    void Update () {
    }
}
