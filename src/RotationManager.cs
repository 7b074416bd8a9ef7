/*
 * Spins the pipe about its local z and rotates the curved-world bend vector to match, so the bend
 * stays lined up with the pipe. The bend is radious rotated by the pipe's z angle.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class RotationManager : MonoBehaviour
{
    public Transform Pipe;

    public CurvedWorld_Controller _controller;
    // Start is called before the first frame update

    public float radious = -20;
    public float Accelration = 100;
    void Start()
    {
        _controller._V_CW_Bend_X = radious;
        _controller._V_CW_Bend_Y = 0;
        Pipe.transform.localEulerAngles = Vector3.zero;
    }


    public void RotatePipe(float speed, int direction)
    {
        // The step in degrees is speed × deltaTime × direction × Accelration. At speed 1, 60 fps
        // and 100, that is about 1.67° per frame.
        var targetAngle = Pipe.transform.localEulerAngles + Vector3.forward * speed * Time.deltaTime * direction * Accelration;

        float angleInRad = targetAngle.z * Mathf.Deg2Rad;
        // At 0° the bend is (radious, 0), matching Start. At 90° it becomes (0, radious).
        float _x = radious * Mathf.Cos(angleInRad);
        float _y = radious * Mathf.Sin(angleInRad);

        _controller._V_CW_Bend_X = _x;
        _controller._V_CW_Bend_Y = _y;

        Pipe.transform.localEulerAngles = targetAngle;

    }


}
