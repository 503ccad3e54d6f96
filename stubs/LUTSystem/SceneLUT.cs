// Stand-in for the LUTSystem colour-grading effect (not shipped here): nothing is graded; Disable turns the
// effect's component off. Each scene of the game holds one; if none was built, the first call makes it.
using UnityEngine;

namespace LUTSystem
{
    public class SceneLUT : MonoBehaviour
    {
        static SceneLUT _instance;

        public static SceneLUT instance
        {
            get { return _instance != null ? _instance : (_instance = new GameObject("SceneLUT").AddComponent<SceneLUT>()); }
        }

        void Awake() { _instance = this; }

        public void Disable() { enabled = false; }
    }
}
