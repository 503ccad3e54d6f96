// Stand-in for the LUTSystem colour-grading effect (not shipped here): nothing is graded; Disable turns the
// effect's component off. The scene that uses it holds one, which is the instance once it is awake.
using UnityEngine;

namespace LUTSystem
{
    public class SceneLUT : MonoBehaviour
    {
        public static SceneLUT instance { get; private set; }

        void Awake() { instance = this; }

        public void Disable() { enabled = false; }
    }
}
