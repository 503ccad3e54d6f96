/*
 * Every frame, writes this object's x position, moved 2 units inward, into each listed material as
 * either its minimum or its maximum horizontal cutoff, chosen by cutOffBorder.
 */
using UnityEngine;

public class SetDailyRewardCutOffBorders : MonoBehaviour
{
    public Material[] materials;
    public CutOffBorder cutOffBorder;

    void Update()
    {
        switch (cutOffBorder)
        {
            case CutOffBorder.Min:
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_CutoffXMin", transform.position.x + 2);
                }
                break;
            case CutOffBorder.Max:
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_CutoffXMax", transform.position.x - 2);
                }
                break;
        }
    }
}
