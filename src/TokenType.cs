/// <summary>
/// Five token kinds: Operator, Parenthesis, Integer, Float, Variable; Operator is zero.
/// </summary>
public enum TokenType { Operator, Parenthesis, Integer, Float, Variable }
