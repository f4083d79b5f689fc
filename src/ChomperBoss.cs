/*
 * Adds two things to the boss behaviour. Three alternative visual objects are switched so that
 * each Goto method leaves exactly one active, and a minion spawner called from animation events
 * cycles through its prefab list.
 */
using UnityEngine;

public class ChomperBoss : EnemyBoss
{
    [SerializeField] private GameObject normalObj;
    [SerializeField] private GameObject minionObj;
    [SerializeField] private GameObject altObj;
    [SerializeField] private GameObject[] minionPrefabs;
    [SerializeField] private Transform minionReleasePoint;

    private int minionIndex;

    public void GotoNormalSprite()
    {
        normalObj.SetActive(true);
        minionObj.SetActive(false);
        altObj.SetActive(false);
    }

    public void GotoMinionSprite()
    {
        normalObj.SetActive(false);
        minionObj.SetActive(true);
        altObj.SetActive(false);
    }

    public void GotoAltSprite()
    {
        normalObj.SetActive(false);
        minionObj.SetActive(false);
        altObj.SetActive(true);
    }

    // animation event
    public void ReleaseMinion()
    {
        GameObject minion = Instantiate(minionPrefabs[minionIndex], minionReleasePoint.position, Quaternion.identity);
        minion.SetIgnoreCollisionWith(gameObject);

        // Wraps around the list: with three prefabs the spawn order is 0, 1, 2, 0, ...
        minionIndex = (minionIndex + 1) % minionPrefabs.Length;
    }
}
