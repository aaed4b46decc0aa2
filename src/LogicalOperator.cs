/// <summary>
/// Three binary logical operators: and, or, xor; and is the zero default.
/// </summary>
public enum LogicalOperator{ and, or, xor }
