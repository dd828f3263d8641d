/*
 * Each frame turns this object to look at the main camera, which is found once in Start.
 */
using UnityEngine;

public class FaceToCamera : MonoBehaviour {
    private Camera cam;

    void Start () {
        cam = Camera.main;
    }

    void Update () {
        transform.LookAt(cam.transform.position);
    }
}
