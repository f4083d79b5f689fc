/*
 * Plays the audio source while the tagged player has exactly 1 HP, and stops it otherwise or when
 * no player exists.
 */
using UnityEngine;

public class LowHealthBeep : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;

    private Player player;
    private Player Player
    {
        get
        {
            // Unity's null check also treats a destroyed Player as null, so the tag search runs
            // again each frame until a new player appears.
            if (player == null)
            {
                GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
                if (playerObj != null)
                {
                    player = playerObj.GetComponent<Player>();
                }
            }

            return player;
        }
    }

    protected void Update()
    {
        if (Player == null)
        {
            // player died, so stop
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            return;
        }

        bool onLastHit = Player.HP == 1;
        // start if we should and we're not
        if (onLastHit && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
        // stop if we shouldn't and we are
        else if (!onLastHit && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
}
