/*
 * Offers animation-event methods named like those of ChomperBoss, but every body is empty, so
 * calls landing on this component change nothing.
 */
using UnityEngine;

public class ChomperBossEventHandler : MonoBehaviour
{
    [SerializeField] private GameObject normalObj;
    [SerializeField] private GameObject minionObj;
    [SerializeField] private GameObject altObj;
    [SerializeField] private GameObject[] minionPrefabs;

    public void GotoNormalSprite()
    {
    }

    public void GotoMinionSprite()
    {
    }

    public void GotoAltSprite()
    {
    }

    // animation event
    public void ReleaseMinion()
    {
    }
}
