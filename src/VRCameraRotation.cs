/*
 * Drives play from the device: accelerometer tilt along x spins the pipe through RotationManager,
 * and the pitch of _input sets this camera's own pitch. Nothing runs until GameScene.IsGameStarted
 * is true.
 */
using UnityEngine;

public class VRCameraRotation : MonoBehaviour
{
    public Transform _input;

    Vector3 currentAngle => _input.transform.localEulerAngles;

    float speed;

    Vector3 startAngle;
    public RotationManager _manager;

    bool isJustGameStart;

    /// <summary>
    /// Accelerometer x is in units of g, so it is compared against angleYOffset (0.2), not against
    /// degrees.
    /// </summary>
    float xInput => Input.acceleration.x;

    bool startRotateInX;
    public float angleXOffset = 10;
    float angleYOffset = 0.2f;

    public float rotationAccelration = 10;
    // Start is called before the first frame update
    void Start()
    {
        speed = 0;
        startRotateInX = false;
        isJustGameStart = true;
    }

    void Update()
    {

        if (!GameScene.IsGameStarted) return;
        // Captured only on the first started frame.
        if (isJustGameStart)
        {
            startAngle = _input.transform.localEulerAngles;
        }
        isJustGameStart = false;
        // localEulerAngles reads 0..360, so an upward pitch wrapped near 360 also passes this
        // test.
        if (currentAngle.x > angleXOffset)
        {
            Debug.LogWarning("Rotate Up");
            RotateCamera(_input.transform.localEulerAngles, false);
        }

        // Tilting right turns the pipe with direction -1, and tilting left with +1.
        if (xInput > angleYOffset) // Rotate Right
        {

            UpdateSpeed();
            _manager.RotatePipe(speed, -1);
            Debug.LogWarning("Rotate Right");
        }
        else if (xInput < -angleYOffset) // Rotate Left
        {
            UpdateSpeed();
            _manager.RotatePipe(speed, 1);
            Debug.LogWarning("Rotate Left");
        }
        else
        {
            // Inside the ±0.2 dead zone the speed resets, so each new tilt ramps up from 0 again.
            speed = 0;
        }

    }


    /// <summary>
    /// Ramps to 1 and stays there. At rotationAccelration 10 and timeScale 1 this takes 0.1 s,
    /// half that at timeScale 2, as deltaTime is scaled.
    /// </summary>
    void UpdateSpeed()
    {
        if (speed < 1)
        {
            speed += Time.deltaTime * rotationAccelration;
        }
        speed = Mathf.Clamp(speed, 0, 1);
    }
    /// <summary>
    /// Converting the Vector3 to Vector2 drops z, and assigning it back sets z to 0. With inXYPlane
    /// false, yaw is also zeroed. Upward pitch (x above 200) is held in 270..360, and any other
    /// pitch is flattened to 0.
    /// </summary>
    public void RotateCamera(Vector2 angle, bool inXYPlane)
    {
        if (inXYPlane == false)
        {
            angle.y = 0;
            if (angle.x > 200)
            {
                angle.x = Mathf.Clamp(angle.x, 270, 360);
            }
            else
            {
                angle.x = 0;
            }

            transform.localEulerAngles = angle;
        }

        if (inXYPlane)
            transform.localEulerAngles = angle;
    }
}
