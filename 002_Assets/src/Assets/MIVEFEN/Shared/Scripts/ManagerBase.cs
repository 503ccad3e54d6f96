/*
 * Base MonoBehaviour holding an inspector-set automatic start flag and a manager state.
 * ChangeState overwrites the state unconditionally and always returns true.
 */
using UnityEngine;

namespace MIVEFEN.Shared
{
        /// <summary>
        /// Base class for MIVEFEN Chest managers.
        /// </summary>
    public class ManagerBase : MonoBehaviour
    {
        [SerializeField]
        protected internal bool automaticStart;

        [SerializeField]
        protected internal EManagerState state;

        protected internal bool ChangeState( EManagerState nextState )
        {
                  state = nextState;
            return true;
        }
    }
}
