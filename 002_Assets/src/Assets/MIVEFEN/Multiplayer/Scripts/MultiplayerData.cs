using UnityEngine;

namespace MIVEFEN.Multiplayer
{
        /// <summary>
        /// Class that will represent data to and from the server.
        /// </summary>
    public class MultiplayerData
    {
    }
}
