/*
 * Holds the map's stage controllers, assigned in the Inspector.
 */
using UnityEngine;

public class PanStageCamera : MonoBehaviour
{
    public StageController[] mapStageControllers;
}
