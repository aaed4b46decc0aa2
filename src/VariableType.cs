/// <summary>
/// Five value kinds, starting with Null, which is the zero default.
/// </summary>
public enum VariableType {Null, Number, String, Bool, Vector }
