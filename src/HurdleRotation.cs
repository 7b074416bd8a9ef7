using UnityEngine;

public class HurdleRotation : MonoBehaviour
{
    public float speed;
    public bool isRotation;

    public int direction = 1;
    void Update()
    {
        if (isRotation)
        {
            // Time.deltaTime is already scaled, so the spin is twice as fast at timeScale 2.
            transform.RotateAround(transform.position, transform.forward * direction, speed * Time.deltaTime);
        }
    }
}
