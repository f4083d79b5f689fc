using UnityEngine;

/// <summary>
/// Like TimeSince, but counts unscaled time, so slow motion and hit-stop don't stretch it.
/// </summary>
public struct UnscaledTimeSince
{
    private float time;

    public static implicit operator float(UnscaledTimeSince timeSince)
    {
        return Time.unscaledTime - timeSince.time;
    }

    public static implicit operator UnscaledTimeSince(float secondsAgo)
    {
        return new UnscaledTimeSince { time = Time.unscaledTime - secondsAgo };
    }
}
