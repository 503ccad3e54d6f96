// Stand-in for VacuumShaders' Curved World controller (a shader effect, not shipped here): nothing is bent on
// screen; the bend and pivot point the game sets are kept.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public Transform pivotPoint;
        Vector3 bend;

        public Vector3 GetBend() { return bend; }
        public void SetBend(Vector3 newBend) { bend = newBend; }
    }
}
