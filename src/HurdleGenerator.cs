/*
 * Spawns obstacle rings on a randomized timer. GetHurdle picks a hurdle type within a range that
 * grows with difficultilevel, and copies that type's piece transforms out of the flat
 * Position/Rotation/Scale arrays. Generate then builds the ring from pooled pieces under a pooled
 * parent and places it under ParrentOfAllHurdle. difficultilevel is raised from outside, by
 * PipeLooper, and also sets the target Time.timeScale that Update ramps toward. Each
 * GenerateHurdle call schedules the next one with Invoke, so a single loop runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HurdleGenerator : MonoBehaviour
{
    public GameObject ParrentOfAllHurdle;
    /// <summary>
    /// These three arrays are indexed together. Hurdle type k owns ChildCount[k] consecutive
    /// entries, starting after all entries of types 0..k-1.
    /// </summary>
    public Vector3[] Position;
    public Vector3[] Rotation;
    public Vector3[] Scale;

    /// <summary>
    /// Type and ChildCount are indexed by hurdle type. A name containing "Cone" uses pool 1, "Cube"
    /// uses pool 0, and any other name uses pool 2.
    /// </summary>
    public string[] Type;
    public int[] ChildCount;
    public bool generateHurdle;

    GameObject[] pooledObjects;
    ObjectPoolerScript pool;

    public Vector2 hurdleDelay;

    /// <summary>
    /// Its mesh arrays are indexed by meshColor, which is 0..7, so each needs at least 8 entries.
    /// </summary>
    [UnityEngine.SerializeField]
    Meshes mesh = default(Meshes);

    [UnityEngine.HideInInspector]
    public int difficultilevel = 1;

    [UnityEngine.HideInInspector]
    public int maxDifficultilevel = 10;

    float targetTimeScale = 1;
    // Start is called before the first frame update
    void Start()
    {
        targetTimeScale = 1;
        pool = ObjectPoolerScript.current;
        Invoke(nameof(GenerateHurdle), Random.Range(hurdleDelay.x, hurdleDelay.y));
    }

    // Update is called once per frame
    void Update()
    {
        // A timeScale of 0 (paused) is left alone. Below the target, timeScale climbs 0.01 per
        // frame: going from 1 to 1.5 takes 50 frames. At or above the target, it snaps straight to
        // the target.
        if (Time.timeScale != 0)
        {
            if (Time.timeScale < targetTimeScale)
            {
                Time.timeScale += 0.01f;
            }
            else
            {
                Time.timeScale = targetTimeScale;
            }
        }


        // Level 1–3 targets 1, level 4–7 targets 1.5, and level 8 and up targets 2. The target is
        // set after the ramp, so a change takes effect on the next frame.
        if (difficultilevel < 4)
        {
            targetTimeScale = 1;
        }
        else if (difficultilevel < 8)
        {
            targetTimeScale = 1.5f;
        }
        else
        {
            targetTimeScale = 2;
        }


        // This one-shot flag spawns an extra hurdle and is then cleared. The call also schedules
        // its own follow-up, so the pending one is cancelled first and one spawn loop runs.
        if (generateHurdle == true)
        {
            CancelInvoke(nameof(GenerateHurdle));
            GenerateHurdle();
        }
        generateHurdle = false;
    }

    void GenerateHurdle()
    {
        CurrentHurdle current = GetHurdle();

        string name = Type[current.HurdleType];
        if (name.Contains("Cone"))
        {
            StartCoroutine(Generate(name, current, 1, mesh.ConesMeshes[current.meshColor]));
        }
        else if (name.Contains("Cube"))
        {
            StartCoroutine(Generate(name, current, 0, mesh.CubesMeshes[current.meshColor]));
        }
        else
        {
            StartCoroutine(Generate(name, current, 2, mesh.CirclesMeshes[current.meshColor]));
        }
        Invoke(nameof(GenerateHurdle), Random.Range(hurdleDelay.x, hurdleDelay.y));
    }

    IEnumerator Generate(string name, CurrentHurdle _current, int type, Mesh _mesh)
    {
        // Pool id 3 returns an empty parent that carries HurdleRotation. It is claimed at once, as
        // the pieces are below, and is built out of sight until it is placed.
        var hurdle_parrent = pool.GetPooledObject(3);
        hurdle_parrent.transform.position = Vector3.back * 100;
        hurdle_parrent.SetActive(true);
        // Yielding a plain object waits one frame.
        yield return hurdle_parrent;

        for (int i = 0; i < _current.childCount; i++)
        {
            var hurdleObj = pool.GetPooledObject(type);
            // Activated at once, out of sight, because the pool hands out only inactive objects.
            // Left inactive through the wait below, the next request would return it again.
            hurdleObj.transform.position = Vector3.back * 100;
            hurdleObj.SetActive(true);
            yield return hurdleObj;
            hurdleObj.SetActive(true);
            hurdleObj.GetComponent<MeshFilter>().mesh = _mesh;
            hurdleObj.transform.SetParent(hurdle_parrent.transform);
            // These values are local to the ring's parent.
            hurdleObj.transform.localPosition = _current._transfrom[i].position;
            hurdleObj.transform.localEulerAngles = _current._transfrom[i].rotation;
            hurdleObj.transform.localScale = _current._transfrom[i].scale;
            // Pieces appear 0.1 s apart in scaled time, so at timeScale 2 the ring fills in twice
            // as fast.
            yield return new WaitForSeconds(0.1f);
        }


        if (_current.IsRotation)
        {
            hurdle_parrent.GetComponent<HurdleRotation>().isRotation = true;
            hurdle_parrent.GetComponent<HurdleRotation>().speed = _current.rotationSpeed;
        }
        else
        {
            // A parent from the pool may have spun as an earlier hurdle.
            hurdle_parrent.GetComponent<HurdleRotation>().isRotation = false;
        }

        hurdle_parrent.transform.SetParent(ParrentOfAllHurdle.transform);
        // The ring's depth is squashed to 0.1 of its local size.
        hurdle_parrent.transform.localScale = new Vector3(1, 1, 0.1f);
        // Random.Range(0, 30) gives 0..29, so the roll comes in 12° steps from 0° to 348°. For
        // example, 5 gives 60°.
        hurdle_parrent.transform.localEulerAngles = Vector3.forward * (Random.Range(0, 30) * 12);
        // Set after reparenting, so this is the world position.
        hurdle_parrent.transform.position = Vector3.forward * 12;

        hurdle_parrent.SetActive(true);
    }

    CurrentHurdle GetHurdle()
    {
        // Random.Range with ints excludes the upper bound. Levels below 4 pick from types 0..5,
        // levels below 8 from 0..9, and higher levels from every type.
        int limit = 6;
        if (difficultilevel < 4)
        {
            limit = 6;
        }
        else if (difficultilevel < 8)
        {
            limit = 10;
        }
        else
        {
            limit = Type.Length;
        }
        int index = Random.Range(0, limit);

        int childCount = ChildCount[index];
        // The roll is 0..19, so spin chance is (level+1)/20. Level 1 gives 10%, and level 10 gives
        // 55%.
        bool isRotation = Random.Range(0, 20) <= difficultilevel;
        // The magnitude is 15..24. The sign is negative for rolls 5, 6 and 7, which is 3 out of 8.
        float rotationSpeed = Random.Range(15, 25) * (Random.Range(0, 8) > 4 ? -1 : 1);
        int meshColor = Random.Range(0, 8);
        int[] childIndex = getHurdleChildIndex(index);
        HurdleTransform[] _transfrom = new HurdleTransform[childCount];
        for (int i = 0; i < childCount; i++)
        {
            _transfrom[i] = new HurdleTransform(Position[childIndex[i]], Rotation[childIndex[i]], Scale[childIndex[i]]);
        }

        return new CurrentHurdle(childCount, index, meshColor, isRotation, rotationSpeed, _transfrom);

    }

    /// <summary>
    /// Returns the flat-array indices of a type's pieces: the offset is the sum of ChildCount for
    /// earlier types. With ChildCount {3,4,2} and type 2, the offset is 3+4=7, giving {7,8}.
    /// </summary>
    int[] getHurdleChildIndex(int type)
    {
        int[] childIndex = new int[ChildCount[type]];
        int index = 0;
        index = type > 0 ? ChildCount[0] : 0;
        for (int i = 1; i < type; i++)
        {
            index += ChildCount[i];
        }
        for (int j = 0; j < childIndex.Length; j++)
        {
            childIndex[j] = index + j;
        }
        return childIndex;
    }
}

/// <summary>
/// One chosen hurdle: its type, piece count, color index, spin settings and per-piece local
/// transforms. The struct is copied into the coroutine, but the _transfrom array inside it is
/// shared by reference.
/// </summary>
public struct CurrentHurdle
{
    public int childCount;
    public int HurdleType;
    public int meshColor;
    public bool IsRotation;
    public float rotationSpeed;
    public HurdleTransform[] _transfrom;

    public CurrentHurdle(int childCount, int hurdleType, int meshColor, bool isRotation, float rotationSpeed, HurdleTransform[] _transfrom)
    {
        this.childCount = childCount;
        HurdleType = hurdleType;
        IsRotation = isRotation;
        this._transfrom = _transfrom;
        this.meshColor = meshColor;
        this.rotationSpeed = rotationSpeed;
    }
}
/// <summary>
/// The local position, Euler rotation and scale of one piece relative to its ring parent.
/// </summary>
public struct HurdleTransform
{
    public Vector3 scale;
    public Vector3 position;
    public Vector3 rotation;

    public HurdleTransform(Vector3 position, Vector3 rotation, Vector3 scale)
    {
        this.scale = scale;
        this.position = position;
        this.rotation = rotation;
    }
}
