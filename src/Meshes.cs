/*
 * Holds the cube, cone and circle mesh arrays as one serializable group.
 */
using UnityEngine;

[System.Serializable]
public class Meshes
{
    public Mesh[] CubesMeshes, ConesMeshes, CirclesMeshes;
}
