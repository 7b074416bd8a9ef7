using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PipeMovement : MonoBehaviour
{
    public float maxSpeed = 5;
    public float accelration;
    float currentSpeed;


    public bool enableMove = true;
    GameObject camera;
    // Start is called before the first frame update
    void Start()
    {
        var meshRenderer = transform.GetChild(0).GetComponent<MeshRenderer>();
        Debug.LogWarning("Sorting Order is = " + meshRenderer.sortingLayerName + " ID = " + meshRenderer.sortingLayerID + "   Index = " + meshRenderer.sortingOrder);
        camera = Camera.main.gameObject;
        currentSpeed = 0;
        enableMove = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (enableMove && GameScene.IsGameStarted)
        {

            TranslateObject();
        }

        // Children from index 2 on are released once they fall behind the camera. The first two
        // children are never touched.
        for (int i = 2; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.transform.position.z < camera.transform.position.z)
            {
                StartCoroutine(RemoveAllChilds(child.gameObject));
                // Detached at once, so the next Update does not start a second removal of it.
                child.SetParent(null);
            }
        }
    }


    IEnumerator RemoveAllChilds(GameObject obj)
    {
        yield return 0;
        foreach (Transform item in obj.transform)
        {
            item.gameObject.SetActive(false);
            item.SetParent(null);
        }
        // Detaching children inside the foreach can skip some, so the pass repeats until none
        // remain. Only then is the parent deactivated, returning it to the pool.
        if (obj.transform.childCount > 0)
        {
            StartCoroutine(RemoveAllChilds(obj));
        }
        else
        {
            obj.transform.SetParent(null);
            obj.SetActive(false);
        }
    }
    void TranslateObject()
    {
        // Moves currentSpeed units per second of scaled time, so distance covered does not depend
        // on frame rate, timeScale 2 covers twice as much, and a pause stops the pipe.
        transform.position += Vector3.back * currentSpeed * Time.deltaTime;
        currentSpeed += accelration * Time.deltaTime;
        // A timeScale of 0 leaves the speed as it is, so the pipe goes on at it after a pause.
        currentSpeed = Mathf.Clamp(currentSpeed, 0, maxSpeed);

    }
}
