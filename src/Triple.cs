using System;

/// <summary>
/// Three values of the same type.
/// </summary>
[Serializable]
public struct Triple<T>
{
    public T x;
    public T y;
    public T z;

    public Triple(T x, T y, T z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}

/// <summary>
/// Three values of any types.
/// </summary>
[Serializable]
public struct Triple<T0, T1, T2>
{
    public T0 x;
    public T1 y;
    public T2 z;

    public Triple(T0 x, T1 y, T2 z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
