/*
 * Maps each SpookypediaTag value onto the field of the same name in a SpookypediaTags (a bool) or
 * a SpookypediaTagRequest (a TagStatus), so tag filters can loop over the enum instead of naming
 * fields. MatchTags and HasDefinedTags run over every enum value through GetStatus and GetTag. An
 * enum value with no case here reads as unset or undefined, so it never blocks a match.
 */
namespace Spookypedia
{
    /// <summary>
    /// Reads SpookypediaTags and SpookypediaTagRequest field by field through SpookypediaTag.
    /// </summary>
    public static class SpookypediaTagsUtility
    {
        public static bool GetTag(SpookypediaTags tags, SpookypediaTag tag)
        {
            switch (tag)
            {
                case SpookypediaTag.ectoplasm: return tags.ectoplasm;
                case SpookypediaTag.tangible: return tags.tangible;
                case SpookypediaTag.canHaunt: return tags.canHaunt;
                case SpookypediaTag.illusion: return tags.illusion;
                case SpookypediaTag.psychicInfluence: return tags.psychicInfluence;
                case SpookypediaTag.territorial: return tags.territorial;
                case SpookypediaTag.electomagnetism: return tags.electomagnetism;
                // An enum value with no field here counts as not set.
                default: return false;
            }
        }

        public static TagStatus GetStatus(SpookypediaTagRequest request, SpookypediaTag tag)
        {
            switch (tag)
            {
                case SpookypediaTag.ectoplasm: return request.ectoplasm;
                case SpookypediaTag.tangible: return request.tangible;
                case SpookypediaTag.canHaunt: return request.canHaunt;
                case SpookypediaTag.illusion: return request.illusion;
                case SpookypediaTag.psychicInfluence: return request.psychicInfluence;
                case SpookypediaTag.territorial: return request.territorial;
                case SpookypediaTag.electomagnetism: return request.electomagnetism;
                default: return TagStatus.undefined;
            }
        }

        /// <summary>
        /// Every tag asked withTag must be set, every tag asked withoutTag must be unset; undefined
        /// tags match anything.
        /// </summary>
        public static bool MatchTags(SpookypediaTags tags, SpookypediaTagRequest request)
        {
            // Returns at the first conflict: ectoplasm asked withTag against tags whose ectoplasm
            // is false gives false without checking the rest.
            foreach (SpookypediaTag tag in System.Enum.GetValues(typeof(SpookypediaTag)))
            {
                TagStatus status = GetStatus(request, tag);
                if (status == TagStatus.withTag && !GetTag(tags, tag))
                    return false;
                if (status == TagStatus.withoutTag && GetTag(tags, tag))
                    return false;
            }
            return true;
        }

        public static bool HasDefinedTags(SpookypediaTagRequest request)
        {
            // True as soon as one tag is asked withTag or withoutTag; a request left all undefined
            // matches every SpookypediaTags in MatchTags.
            foreach (SpookypediaTag tag in System.Enum.GetValues(typeof(SpookypediaTag)))
            {
                if (GetStatus(request, tag) != TagStatus.undefined)
                    return true;
            }
            return false;
        }

        public static bool HasTag(SpookypediaTagRequest request, SpookypediaTag tag, TagStatus status)
        {
            // Compares against one exact status, so undefined can be tested too.
            return GetStatus(request, tag) == status;
        }
    }
}
