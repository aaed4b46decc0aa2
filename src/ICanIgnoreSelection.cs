/// <summary>
/// Contract exposing a read-only IgnoreSelection flag for an implementing object.
/// </summary>
public interface ICanIgnoreSelection
{
    bool IgnoreSelection { get; }
}
