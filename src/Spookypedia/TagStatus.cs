/*
 * Three-state tag filter: undefined, withTag or withoutTag; undefined is the zero default.
 */
namespace Spookypedia
{

    public enum TagStatus
    {
        undefined,
        withTag,
        withoutTag
    }
}
