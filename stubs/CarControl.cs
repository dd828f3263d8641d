// Stand-in for the vehicle physics package's CarControl: a plain kinematic car, not its model.
// Each FixedUpdate it speeds up, slows and turns from its inputs and sets the rigidbody's velocity.
using System;
using UnityEngine;

public class CarControl : MonoBehaviour
{
    public float steerInput;
    public float motorInput;
    public float brakeInput;
    public float handbrakeInput;
    public int gearInput;
    public bool readUserInput = true;
    public float maxSpeed = 20f;

    void FixedUpdate()
    {
        Rigidbody body = rigidbody;
        float speed = Vector3.Dot(body.velocity, transform.forward);
        speed += (motorInput * 10f - (brakeInput + handbrakeInput) * 20f) * Time.deltaTime;
        speed = Math.Clamp(speed, 0f, maxSpeed);
        // Full lock turns on a 5-unit radius, whatever the speed.
        transform.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * speed * steerInput / 5f * Time.deltaTime, Vector3.up) * transform.rotation;
        body.velocity = transform.forward * speed;
    }
}
