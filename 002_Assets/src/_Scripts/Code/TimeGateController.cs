/*
 * Places checkpoint gates and a finish gate along the track from distances set in Init, which must
 * run before any OnDistanceTravelled call. Each distance update spawns gates that lie within 500
 * units ahead. When the player passes a gate, its time bonus is added to the game clock. Gate
 * objects are shared with GameController through a free queue and an in-use queue, and passed
 * gates are recycled in first-in, first-out order.
 */
using UnityEngine;

public class TimeGateController : MonoBehaviour
{
    bool finishGateSpawned = false;
	public float _FinishDistance;

    int timeGateIndex = 0;
    int timeGateToSpawnIndex = 0;

    float[] _TimeGatesDistances;
    float[] _TimeGateBonuses;

    public void Init(float finishDistance, float[] timeGatesDistances, float[] timeGateBonuses)
    {
        finishGateSpawned = false;
        this._FinishDistance = finishDistance;
        this._TimeGatesDistances = timeGatesDistances;
        this._TimeGateBonuses = timeGateBonuses;
        timeGateIndex = 0;
        timeGateToSpawnIndex = 0;
    }

    public void OnDistanceTravelled(float distance)
    {
        if (!finishGateSpawned)
        {
            // For a finish at 3000, the gate appears once the distance reaches 2500.
            if (distance + 500f >= _FinishDistance)
            {
                SpawnGate(_FinishDistance, GameController.instance.TimeGate, true);
                finishGateSpawned = true;
            }    
        }
        else
        {
            if (distance >= _FinishDistance)
                GameController.instance.FinishGame();    
        }

        // At most one checkpoint gate is spawned per call, in array order.
        if (timeGateToSpawnIndex < _TimeGatesDistances.Length)
        {
            if (distance + 500f > _TimeGatesDistances[timeGateToSpawnIndex])
            {
				SpawnGate(_TimeGatesDistances[timeGateToSpawnIndex], GameController.instance.TimeGate, false);
                timeGateToSpawnIndex++;
            }
        }

        if (timeGateIndex < _TimeGatesDistances.Length)
        {
            if (distance >= _TimeGatesDistances[timeGateIndex])
            {
				// The in-use queue is first-in, first-out, so the oldest spawned gate returns to
				// the free pool.
				GameController.instance.timeGatesPool.Enqueue(GameController.instance.timeGatesPoolInUse.Dequeue());

				GameController.instance.gameTime = GameController.instance.gameTime + _TimeGateBonuses[timeGateIndex];

                // The bonus is truncated for display, so 7.8 shows as "7".
                GameInterface.instance.ShowFloatingTextTimer(((int)_TimeGateBonuses[timeGateIndex]).ToString());
                timeGateIndex++;
            }
        }
    }

	private void SpawnGate(float distance, GameObject gatePrefab, bool finish)
	{
		Vector3 start = new Vector3(GameController.instance.StartPlayerCarPosition, 0, 0);
		// Track distance is scaled by 1.33 to world x, so 100 places the gate 133 units right of
		// the start.
		Vector3 destination = start + Vector3.right*distance*1.33f;

		GameObject gate;
		if (GameController.instance.timeGatesPool.Count == 0) 
		{
			gate = Instantiate(gatePrefab, destination, Quaternion.identity) as GameObject;
			GameController.instance.timeGatesPoolInUse.Enqueue(gate);
		} 
		else 
		{
			gate = GameController.instance.timeGatesPool.Dequeue();
			gate.transform.position = destination;
			GameController.instance.timeGatesPoolInUse.Enqueue(gate);
		}

        // Rotation is set in both branches because a pooled gate keeps its earlier transform.
        if (finish)
        {
            gate.transform.eulerAngles = new Vector3(0, 180, 0);
            gate.transform.Find("Plane").gameObject.SetActive(true);
        }
        else
        {
            gate.transform.eulerAngles = new Vector3(0, 0, 0);
        }
	}
}
