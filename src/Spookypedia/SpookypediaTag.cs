/*
 * Serializable set of seven tag names; member order fixes their integer values.
 */
namespace Spookypedia
{
    [System.Serializable]
    public enum SpookypediaTag
    {
        ectoplasm,
        tangible,
        canHaunt,
        illusion,
        psychicInfluence,
        territorial,
        electomagnetism
    }
}
