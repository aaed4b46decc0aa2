/// <summary>
/// Contract exposing a read-only flag, MeetsCondtion, reporting whether a condition holds.
/// </summary>
public interface IConditionnal
{
    bool MeetsCondtion { get; }
}
