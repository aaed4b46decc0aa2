namespace SaveSystem
{
    /// <summary>
    /// A bool that lives in the game's save under saveLocation. It is read and written at the moment
    /// it is used, so a change made elsewhere (by a dialogue, for example) is seen at once.
    /// </summary>
    [System.Serializable]
    public class SavableBool : ISavableField
    {
        public bool defaultValue;
        public string saveLocation;

        public SavableBool()
        {
        }

        public SavableBool(bool defaultValue, string saveLocation)
        {
            this.defaultValue = defaultValue;
            this.saveLocation = saveLocation;
        }

        /// <summary>
        /// Gives defaultValue while the save holds no bool under saveLocation.
        /// </summary>
        public bool Value
        {
            get
            {
                if (GameManager.HasBool(saveLocation, out bool value))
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

        public static implicit operator bool(SavableBool savableBool)
        {
            return savableBool.Value;
        }
    }
}
