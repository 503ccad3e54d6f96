/*
 * Shows at most one of three flag objects, chosen by FlagType order.
 */
using UnityEngine;

public class FlagToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _Flags;
    [SerializeField]
    private FlagToggle.FlagType _Flag;

    private void Awake()
    {
        if (this._Flags.Length != 3)
        {
            return;
        }
    }

    public void SetFlag(FlagToggle.FlagType flag)
    {
        // NONE maps to 3, which matches no slot, so all three flags are hidden; the array needs at
        // least three entries.
        int flagIndex = (int)flag;
        for (int i = 0; i < 3; i++)
        {
            this._Flags[i].SetActive(flagIndex == i);
        }
    }

    public enum FlagType
    {
        DOUBLE,
        BEST_OFFER,
        MOST_POPULAR,
        NONE
    }
}
