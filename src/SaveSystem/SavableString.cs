namespace SaveSystem
{
    /// <summary>
    /// A string that lives in the game's save under saveLocation, read and written at the moment it
    /// is used.
    /// </summary>
    [System.Serializable]
    public class SavableString : ISavableField
    {
        public string defaultValue = "";
        public string saveLocation;

        public SavableString()
        {
        }

        public SavableString(string defaultValue, string saveLocation)
        {
            this.defaultValue = defaultValue;
            this.saveLocation = saveLocation;
        }

        /// <summary>
        /// Gives defaultValue while the save holds no string under saveLocation.
        /// </summary>
        public string Value
        {
            get
            {
                if (GameManager.HasString(saveLocation, out string value))
                    return value;
                return defaultValue;
            }
            set
            {
                GameManager.SetVariable(saveLocation, value);
            }
        }

        /// <summary>
        /// Writes the default into the save when nothing is stored there yet.
        /// </summary>
        public void Initialize()
        {
            if (GameManager.Instance && !string.IsNullOrEmpty(saveLocation) && !GameManager.HasVariable(saveLocation))
                GameManager.SetVariable(saveLocation, defaultValue);
        }

        public static implicit operator string(SavableString savableString)
        {
            return savableString?.Value;
        }
    }
}
