/*
 * Lays out one prefab per entry from DailyQuestsManager.GetMaxDeilyRewards in rows of seven, and
 * animates each into place. Each frame it stretches and centres a background around the spawned
 * items. Show must run first. Update reads items 0, 6 and 7, so it expects at least eight entries
 * once any exist.
 */
using UnityEngine;

public class DailyMaxRewardsController : MonoBehaviour {

	public GameObject CenterXPos;
    public GameObject maxRewarsdPrefab;
    public GameObject[] maxRewarGameObjects;

    public GameObject posToSpawn;
    
    public GameObject bg;

    public float bgxm;
    public float bgym;

    /// <summary>
    /// This is the base spacing in units. Show copies it into a same-named local and scales that by
    /// UIScalerX.UIRange.
    /// </summary>
    float distanceBetweenGO = 106;

    void Update()
    {
        if(maxRewarGameObjects.Length>0)
        {
            Vector3 bgsize = new Vector3(0, 0, 0);
            // The background width spans column 0 to column 6 plus margins. Its height spans row 0
            // (item 0) to row 1 (item 7). It is centred halfway between those items.
            bgsize.x = maxRewarGameObjects[6].transform.position.x - maxRewarGameObjects[0].transform.position.x + 103 + bgxm;
            bgsize.y = maxRewarGameObjects[0].transform.position.y - maxRewarGameObjects[7].transform.position.y + 133 + bgym;

            Vector3 bgpos = bg.transform.position;
            bgpos.x = maxRewarGameObjects[0].transform.position.x + (maxRewarGameObjects[6].transform.position.x - maxRewarGameObjects[0].transform.position.x) / 2;
            bgpos.y = maxRewarGameObjects[7].transform.position.y + (maxRewarGameObjects[0].transform.position.y - maxRewarGameObjects[7].transform.position.y) / 2;
            bg.transform.position = bgpos;
            bg.transform.localScale = bgsize;
        }
    }

    public void Show(int dailyRewardInRow)
    {
      

        gameObject.SetActive(true);

        DailyMaxReward[] dailyRewards = DailyQuestsManager.GetMaxDeilyRewards();
        maxRewarGameObjects = new GameObject[dailyRewards.Length];

        float distanceBetweenGO = this.distanceBetweenGO * UIScalerX.UIRange / 1.333F;
		// Column 3 sits on the centre, because it starts three spacings left of CenterXPos.
		float firstElementXpos = CenterXPos.transform.localPosition.x - 3 * distanceBetweenGO;
        for (int i = 0; i < dailyRewards.Length; i++)
        {
			// i % 7 picks the column and i / 7 the row, with rows 138 units apart. For example, i
			// = 9 is column 2 of row 1, with y = 100 - 138 = -38.
			Vector3 posOffset = new Vector3(firstElementXpos+ distanceBetweenGO * (i % 7), 100 - 138 * (i / 7), 0);
			// Each item starts at posToSpawn's local x with its final y. iTween then slides it
			// over 1.8 s to the world target, which is this object's position plus the offset.
			Vector3 spawnPos = posOffset;
			spawnPos.x = posToSpawn.transform.localPosition.x;
            maxRewarGameObjects[i] = (GameObject)Instantiate(maxRewarsdPrefab, Vector3.zero, Quaternion.identity);
            maxRewarGameObjects[i].transform.parent = transform;
			maxRewarGameObjects[i].transform.localPosition =spawnPos;
            // Entries before dailyRewardInRow and the entry at it pass different flags. Only the
            // entry at that index also gets Claim(2f).
            maxRewarGameObjects[i].GetComponent<DailyMaxRewardController>().Init(dailyRewards[i], i < dailyRewardInRow,i<=dailyRewardInRow);
            if(i== dailyRewardInRow)
                maxRewarGameObjects[i].GetComponent<DailyMaxRewardController>().Claim(2f);

            iTween.MoveTo(maxRewarGameObjects[i], transform.position + posOffset , 1.8f);

        }

    }
}
