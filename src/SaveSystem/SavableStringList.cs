using System.Collections.Generic;

namespace SaveSystem
{
    /// <summary>
    /// A list of strings kept in the game's save as one key per entry, "saveLocation.entry", so
    /// the entries are the names HasDomain finds under saveLocation. Read at the moment it is used.
    /// </summary>
    [System.Serializable]
    public class SavableStringList : ISavableField
    {
        public string saveLocation;

        public SavableStringList()
        {
        }

        public SavableStringList(string saveLocation)
        {
            this.saveLocation = saveLocation;
        }

        /// <summary>
        /// The entries in the order they were added; a new list on each read.
        /// </summary>
        public List<string> Values
        {
            get
            {
                if (GameManager.Instance && GameManager.HasDomain(saveLocation, out List<string> values))
                    return values;
                return new List<string>();
            }
        }

        public void Add(string value)
        {
            GameManager.SetVariable(saveLocation + "." + value, true);
        }

        /// <summary>
        /// Nothing to set up: an empty list is simply no key under saveLocation.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
