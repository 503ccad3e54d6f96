using System.Collections;

using UnityEngine;

namespace MIVEFEN.Multiplayer
{
        /// <summary>
        /// Class that handle the communication with the server. Login, sending data and receiving data.
        /// </summary>
    public class Communicator : Shared.ManagerBase, Shared.IRunnable
    {
        void Start()
        {
        }

        [ContextMenu("Run Communicator Manager")]
        public void Run()
        {
            // Marks the state as running before the coroutine starts, so callers see it at once.
            // It ends as finished or finishedWithError.
            ChangeState(Shared.EManagerState.running);
            StartCoroutine(AskServerForData(new MultiplayerData()));
        }

        /// <summary>
        /// Coroutine that do the periodic communication to the server.
        /// </summary>
        /// <param name="data"> Data to send to the server. </param>
        private IEnumerator AskServerForData(MultiplayerData data)
        {
            // 0 means waiting, 1 means logged in and -1 means failed. Only the login callback sets
            // it.
            int loginResult = 0;

            //  login

            Login((success) =>
            {
                loginResult = success ? 1 : -1;
            });

            // Polls once per frame, and the state stays running until Authenticate calls back.
            while (loginResult == 0)
            {
                yield return null;
            }

            if (loginResult < 1)
            {
                ChangeState(Shared.EManagerState.finishedWithError);
                yield break;
            }

            yield return null;

            ChangeState(Shared.EManagerState.finished);
            yield break;
        }

        internal void Login(System.Action<bool> onEndCallback)
        {
            Social.localUser.Authenticate(onEndCallback);
        }
    }
}
