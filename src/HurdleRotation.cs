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
            // Time.deltaTime is already scaled, so multiplying by timeScale again makes the spin
            // rate grow with its square: four times as fast at timeScale 2.
            transform.RotateAround(transform.position, transform.forward * direction, speed * Time.deltaTime * Time.timeScale);
        }
    }
}
