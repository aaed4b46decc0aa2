/// <summary>
/// Contract exposing a read-only Copy property returning a T value.
/// </summary>
public interface ICopyable<T>
{
    T Copy { get; }
}
