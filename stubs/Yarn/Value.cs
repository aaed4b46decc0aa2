// Stand-in for Yarn Spinner's Yarn.Value (not the real library): a number, string or bool value.
using System.Globalization;

namespace Yarn
{
    public class Value
    {
        public enum Type { Null, Number, String, Bool }

        public Type type { get; }
        readonly float number;
        readonly string text;
        readonly bool flag;

        public Value(float value) { type = Type.Number; number = value; }
        public Value(string value) { type = value == null ? Type.Null : Type.String; text = value; }
        public Value(bool value) { type = Type.Bool; flag = value; }

        public float AsNumber => type switch
        {
            Type.Number => number,
            Type.Bool => flag ? 1f : 0f,
            Type.String => float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f,
            _ => 0f,
        };

        public string AsString => type switch
        {
            Type.Number => number.ToString(CultureInfo.InvariantCulture),
            Type.Bool => flag ? "True" : "False",
            Type.String => text,
            _ => "null",
        };

        /// <summary>
        /// A NaN number gives true here, while Yarn Spinner's Value gives false for NaN.
        /// </summary>
        public bool AsBool => type switch
        {
            Type.Number => number != 0f,
            Type.Bool => flag,
            Type.String => !string.IsNullOrEmpty(text),
            _ => false,
        };

        public override string ToString() => AsString;
    }
}
