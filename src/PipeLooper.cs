/*
 * A trigger volume that moves pipe segments 48 units forward along z as they enter it, keeping the
 * tunnel endless. Segments named "Pipe2" also raise the hurdle generator's difficulty by one each
 * pass.
 */
using UnityEngine;

public class PipeLooper : MonoBehaviour
{
    public GameObject[] Pipes;

    int PipeLoopedCount;

    HurdleGenerator _hurdleGenerator;
    // Start is called before the first frame update
    void Start()
    {
        _hurdleGenerator = FindObjectOfType<HurdleGenerator>();
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("Pipe1"))
        {
            other.transform.position += Vector3.forward * 24 * 2;
        }
        else if (other.gameObject.name.Contains("Pipe2"))
        {
            PipeLoopedCount++;
            IncreaseDifficultyLevel();
            other.transform.position += Vector3.forward * 24 * 2;
        }
    }

    void IncreaseDifficultyLevel()
    {
        _hurdleGenerator.difficultilevel++;
        // Keeps the level at or below maxDifficultilevel (10 by default), so later passes stop
        // raising it.
        _hurdleGenerator.difficultilevel = Mathf.Clamp(_hurdleGenerator.difficultilevel, 0, _hurdleGenerator.maxDifficultilevel);
    }
}
