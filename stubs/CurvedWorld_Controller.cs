// Stand-in for the Curved World asset's bend controller, whose shaders bend the world on screen:
// here it only holds the bend that the game sets.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X, _V_CW_Bend_Y;
    }
}
