using UnityEngine;

public static class ExtraMath
{
    /// <summary>
    /// Moves current toward target by baseSpeed plus distanceFactor times the distance left, per
    /// second when useDeltaTime is set (else per call), so the move slows as it nears the target and
    /// lands on it exactly.
    /// </summary>
    public static float DistanceBasedMoveToward(float current, float target, float baseSpeed, float distanceFactor, bool useDeltaTime)
    {
        float step = baseSpeed + Mathf.Abs(target - current) * distanceFactor;
        if (useDeltaTime)
            step *= Time.deltaTime;
        return Mathf.MoveTowards(current, target, step);
    }

    /// <summary>
    /// Where value sits between a (0) and b (1), without clamping; 0 when a equals b.
    /// </summary>
    public static float InverseLerpUnclamped(float a, float b, float value)
    {
        if (a == b)
            return 0;
        return (value - a) / (b - a);
    }
}
