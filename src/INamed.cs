/// <summary>
/// Contract for objects carrying a readable and writable string Name.
/// </summary>
public interface INamed
{
    string Name { get; set; }
}
