using UnityEngine;

/// <summary>
/// Seconds since a moment of game time. Assigning x makes it "x seconds ago": 0 is now and
/// float.MaxValue never.
/// </summary>
public struct TimeSince
{
    private float time;

    public static implicit operator float(TimeSince timeSince)
    {
        return Time.time - timeSince.time;
    }

    public static implicit operator TimeSince(float secondsAgo)
    {
        return new TimeSince { time = Time.time - secondsAgo };
    }
}
