using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Solves the value texts of conditions and variable steps. Numbers take literals, variable names
/// (read through GameManager, so value-getter names work too), + - * / with the usual precedence,
/// unary minus and parentheses. A missing variable counts as 0, false or its own text; a text that
/// can't be read logs an error and gives 0.
/// </summary>
public static class ExpressionSolver
{
    struct Token
    {
        public TokenType type;
        public string text;
        public float value;
    }

    public static float SolveFloatExpression(string expression)
    {
        if (string.IsNullOrWhiteSpace(expression))
            return 0;

        // A name that holds operator characters or spaces is still a variable.
        if (GameManager.HasNumber(expression.Trim(), out float wholeValue))
            return wholeValue;

        List<Token> tokens = Tokenize(expression);
        int index = 0;
        if (!ParseSum(tokens, ref index, out float result) || index != tokens.Count)
        {
            Debug.LogError("Can't solve the expression \"" + expression + "\"");
            return 0;
        }
        return result;
    }

    /// <summary>
    /// The value of the string variable the text names, else the text itself.
    /// </summary>
    public static string SolveStringExpression(string expression)
    {
        if (expression == null)
            return "";
        if (GameManager.HasString(expression.Trim(), out string value))
            return value;
        return expression;
    }

    /// <summary>
    /// "true" or "false" (any case), else the value of the bool variable the text names; false
    /// when there is none.
    /// </summary>
    public static bool SolveBoolExpression(string expression)
    {
        if (expression == null)
            return false;
        string text = expression.Trim();
        if (bool.TryParse(text, out bool literal))
            return literal;
        if (GameManager.HasBool(text, out bool value))
            return value;
        return false;
    }

    /// <summary>
    /// A vector variable's value, or up to four comma-separated number expressions ("1,2,0,0",
    /// "x * 2, 1"); missing components are 0.
    /// </summary>
    public static Vector4 SolveVectorExpression(string expression)
    {
        if (string.IsNullOrWhiteSpace(expression))
            return Vector4.zero;
        string text = expression.Trim();
        if (GameManager.HasVector(text, out Vector4 value))
            return value;

        // Also reads the written form of a vector, "(1.00, 2.00, 0.00, 0.00)".
        List<string> parts = SplitTopLevel(text);
        if (parts.Count == 1 && text.StartsWith("(") && text.EndsWith(")"))
        {
            List<string> innerParts = SplitTopLevel(text.Substring(1, text.Length - 2));
            if (innerParts.Count > 1)
                parts = innerParts;
        }

        if (parts.Count > 4)
        {
            Debug.LogError("Too many components in the vector \"" + expression + "\"");
            return Vector4.zero;
        }
        return parts.ConvertAll(SolveFloatExpression).ToVector4();
    }

    static List<string> SplitTopLevel(string text)
    {
        List<string> parts = new List<string>();
        int depth = 0, start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '(') depth++;
            else if (text[i] == ')') depth--;
            else if (text[i] == ',' && depth == 0)
            {
                parts.Add(text.Substring(start, i - start));
                start = i + 1;
            }
        }
        parts.Add(text.Substring(start));
        return parts;
    }

    /// <summary>
    /// Splits on operators, parentheses and spaces; a word that reads as a number is a literal,
    /// any other word a variable name.
    /// </summary>
    static List<Token> Tokenize(string expression)
    {
        List<Token> tokens = new List<Token>();
        int i = 0;
        while (i < expression.Length)
        {
            char c = expression[i];
            if (char.IsWhiteSpace(c))
            {
                i++;
            }
            else if (c == '+' || c == '-' || c == '*' || c == '/')
            {
                tokens.Add(new Token { type = TokenType.Operator, text = c.ToString() });
                i++;
            }
            else if (c == '(' || c == ')')
            {
                tokens.Add(new Token { type = TokenType.Parenthesis, text = c.ToString() });
                i++;
            }
            else
            {
                int start = i;
                while (i < expression.Length && !char.IsWhiteSpace(expression[i]) && "+-*/()".IndexOf(expression[i]) < 0)
                    i++;
                string word = expression.Substring(start, i - start);

                if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
                {
                    TokenType type = word.Contains(".") || word.Contains("e") || word.Contains("E") ? TokenType.Float : TokenType.Integer;
                    tokens.Add(new Token { type = type, text = word, value = number });
                }
                else
                {
                    GameManager.HasNumber(word, out float value);
                    tokens.Add(new Token { type = TokenType.Variable, text = word, value = value });
                }
            }
        }
        return tokens;
    }

    static bool ParseSum(List<Token> tokens, ref int index, out float result)
    {
        if (!ParseProduct(tokens, ref index, out result))
            return false;
        while (index < tokens.Count && tokens[index].type == TokenType.Operator && (tokens[index].text == "+" || tokens[index].text == "-"))
        {
            string op = tokens[index++].text;
            if (!ParseProduct(tokens, ref index, out float right))
                return false;
            result = op == "+" ? result + right : result - right;
        }
        return true;
    }

    static bool ParseProduct(List<Token> tokens, ref int index, out float result)
    {
        if (!ParseUnary(tokens, ref index, out result))
            return false;
        while (index < tokens.Count && tokens[index].type == TokenType.Operator && (tokens[index].text == "*" || tokens[index].text == "/"))
        {
            string op = tokens[index++].text;
            if (!ParseUnary(tokens, ref index, out float right))
                return false;
            result = op == "*" ? result * right : result / right;
        }
        return true;
    }

    static bool ParseUnary(List<Token> tokens, ref int index, out float result)
    {
        result = 0;
        if (index >= tokens.Count)
            return false;

        Token token = tokens[index];
        if (token.type == TokenType.Operator && (token.text == "-" || token.text == "+"))
        {
            index++;
            if (!ParseUnary(tokens, ref index, out result))
                return false;
            if (token.text == "-")
                result = -result;
            return true;
        }
        if (token.type == TokenType.Parenthesis && token.text == "(")
        {
            index++;
            if (!ParseSum(tokens, ref index, out result))
                return false;
            if (index >= tokens.Count || tokens[index].text != ")")
                return false;
            index++;
            return true;
        }
        if (token.type == TokenType.Integer || token.type == TokenType.Float || token.type == TokenType.Variable)
        {
            index++;
            result = token.value;
            return true;
        }
        return false;
    }
}
