using UnityEngine;

/// <summary>
/// Activates every listed object once, timeUntilActivation seconds after this component is
/// enabled.
/// </summary>
public class DelayedActivate : MonoBehaviour
{
    [SerializeField] private float timeUntilActivation = 1.0f;
    [SerializeField] private GameObject[] gameObjects;

    private TimeSince timeSinceEnable = new();

    protected void OnEnable()
    {
        // Restarts the countdown on every enable, so re-enabling the component repeats the
        // activation.
        timeSinceEnable = 0.0f;
    }

    protected void Update()
    {
        if (timeSinceEnable >= timeUntilActivation)
        {
            foreach (GameObject go in gameObjects)
                go.SetActive(true);

            // Turns itself off after activating, so Update stops running and the objects are set
            // active only once per enable.
            enabled = false;
        }
    }
}
