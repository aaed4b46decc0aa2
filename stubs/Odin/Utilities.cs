// Stand-in for Odin's Sirenix.Utilities (not the real library): the string helper the game calls.
namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string text) => string.IsNullOrWhiteSpace(text);
    }
}
