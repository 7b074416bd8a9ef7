/*
 * Scene-wide pool of cube, cone and circle pieces and empty spinning parents, reached through the
 * static current. Start pre-creates pooledAmount of each, all inactive. GetPooledObject returns
 * the first inactive object of the requested kind without activating it, so callers must activate
 * it before the next request or get the same one back. When none are free, willGrow decides
 * between creating one more and returning null. The lists exist only after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolerScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is ready before other scripts' Start. If more than one pooler is in the
    /// scene, the last Awake wins.
    /// </summary>
    public static ObjectPoolerScript current;
    public GameObject CubeObj;
    public GameObject ConeObj;
    public GameObject CircleObj;
    List<GameObject> ConeList;
    List<GameObject> CubeList;
    List<GameObject> CircleList;
    List<GameObject> hurdleParrent;

    public int pooledAmount = 20;
    public bool willGrow = true;
    void Awake()
    {
        current = this;
    }

    void Start()
    {
        ConeList = new List<GameObject>();
        CubeList = new List<GameObject>();
        CircleList = new List<GameObject>();
        hurdleParrent = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            var _cubes = Instantiate(CubeObj);
            var _cone = Instantiate(ConeObj);
            var _circle = Instantiate(CircleObj);
            // A bare parent that carries only HurdleRotation. Pool 3 hands these out as ring
            // roots.
            GameObject obj = new GameObject();

            _cubes.name = "Cube " + i;
            _cone.name = "Cone " + i;
            _circle.name = "Circle " + i;
            obj.name = "Parrent " + i;
            obj.AddComponent<HurdleRotation>();
            // Inactive means free: availability is judged only by activeSelf.
            _cubes.SetActive(false);
            _cone.SetActive(false);
            _circle.SetActive(false);
            obj.SetActive(false);

            CubeList.Add(_cubes);
            ConeList.Add(_cone);
            CircleList.Add(_circle);
            hurdleParrent.Add(obj);
        }

    }

    /// <summary>
    /// Pool 0 is cubes, 1 is cones, 2 is circles, and any other value is a ring parent.
    /// </summary>
    public GameObject GetPooledObject(int Type)
    {

        if (Type == 0)
        {
            for (int i = 0; i < CubeList.Count; i++)
            {
                // Only the object's own active flag counts, not whether its parents are active.
                if (!CubeList[i].activeSelf)
                {


                    return CubeList[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(CubeObj, Vector3.back * 100, Quaternion.identity);
                CubeList.Add(obj);
                return obj;
            }
        }
        else if (Type == 1)
        {
            for (int i = 0; i < ConeList.Count; i++)
            {
                if (!ConeList[i].activeSelf)
                {


                    return ConeList[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(ConeObj, Vector3.back * 100, Quaternion.identity);
                ConeList.Add(obj);
                return obj;
            }
        }
        else if (Type == 2)
        {
            for (int i = 0; i < CircleList.Count; i++)
            {
                if (!CircleList[i].activeSelf)
                {


                    return CircleList[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(CircleObj, Vector3.back * 100, Quaternion.identity);
                CircleList.Add(obj);
                return obj;
            }
        }
        else
        {
            // This branch serves every Type other than 0–2.
            for (int i = 0; i < hurdleParrent.Count; i++)
            {
                if (!hurdleParrent[i].activeSelf)
                {

                    return hurdleParrent[i];
                }
            }
            if (willGrow)
            {
                // A new GameObject starts active, so a grown parent is already in use when it is
                // returned.
                GameObject obj = new GameObject();
                obj.AddComponent<HurdleRotation>();
                hurdleParrent.Add(obj);
                return obj;
            }
        }
        // Reached only when willGrow is false and every object of that kind is active.
        return null;
    }

}
