/*
 * Orbits this object around a center about the Z axis, re-measuring the radius every frame.
 */
using UnityEngine;

public class SpeedTest : MonoBehaviour
{
    public Transform _centerTransform;
    public float radius;
    public float _speed = 360f;
    public float orbitSpeed = 9001f;

    // Update is called once per frame
    void Update()
    {
        radius = Vector3.Distance(transform.position, _centerTransform.position);
        // Farther objects move slower: radius 4 turns 9001 into 4500.5.
        _speed = orbitSpeed / Mathf.Sqrt(radius);
        transform.RotateAround(_centerTransform.position, Vector3.forward, _speed * Time.deltaTime * 180f / (2f * Mathf.PI * radius));
    }
}
