/*
 * Serializable struct holding one TagStatus per tag name, matching SpookypediaTag's seven members;
 * a default instance has every field undefined.
 */
namespace Spookypedia
{
    [System.Serializable]
    public struct SpookypediaTagRequest
    {
        public TagStatus ectoplasm;
        public TagStatus tangible;
        public TagStatus canHaunt;
        public TagStatus illusion;
        public TagStatus psychicInfluence;
        public TagStatus territorial;
        public TagStatus electomagnetism;
}
}
