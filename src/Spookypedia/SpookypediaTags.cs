/*
 * Serializable struct with one bool per tag name, matching SpookypediaTag's seven members; every
 * flag starts false.
 */
namespace Spookypedia
{
    [System.Serializable]
    public struct SpookypediaTags
    {
        public bool ectoplasm;
        public bool tangible;
        public bool canHaunt;
        public bool illusion;
        public bool psychicInfluence;
        public bool territorial;
        public bool electomagnetism;
    }
}
