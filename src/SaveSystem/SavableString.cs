/*
 * Binds a string to the GameManager string variable saveLocation names, reading through HasString
 * and writing through SetVariable; SavableField gives defaultValue when no string is stored.
 */
namespace SaveSystem
{
    /// <summary>
    /// A string that lives in the game's save under saveLocation.
    /// </summary>
    [System.Serializable]
    public class SavableString : SavableField<string>
    {
        public SavableString()
        {
            // An unset value then reads as an empty string rather than null.
            defaultValue = "";
        }

        public SavableString(string defaultValue, string saveLocation)
        {
            this.defaultValue = defaultValue;
            this.saveLocation = saveLocation;
        }

        protected override bool Read(out string value) => GameManager.HasString(saveLocation, out value);
        protected override void Write(string value) => GameManager.SetVariable(saveLocation, value);

        public static implicit operator string(SavableString savableString)
        {
            // A null SavableString converts to null instead of throwing.
            return savableString?.Value;
        }
    }
}
