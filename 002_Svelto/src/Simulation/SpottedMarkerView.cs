/*
 * The marker shown over a player the local player has spotted; Show is given the player's id.
 */
using UnityEngine;

namespace Simulation
{
    internal sealed class SpottedMarkerView : MonoBehaviour
    {
        int _shownPlayerId = -1;

        public void Show(int playerId)
        {
            _shownPlayerId = playerId;
        }
    }
}
