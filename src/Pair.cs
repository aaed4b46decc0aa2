using System;

/// <summary>
/// Two values of the same type.
/// </summary>
[Serializable]
public struct Pair<T>
{
    public T x;
    public T y;

    public Pair(T x, T y)
    {
        this.x = x;
        this.y = y;
    }
}

/// <summary>
/// Two values of any types.
/// </summary>
[Serializable]
public struct Pair<T0, T1>
{
    public T0 x;
    public T1 y;

    public Pair(T0 x, T1 y)
    {
        this.x = x;
        this.y = y;
    }
}
