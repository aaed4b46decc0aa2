/*
 * Binds a bool to the GameManager bool variable saveLocation names: reads go through HasBool,
 * writes through SetVariable, and SavableField gives defaultValue when the read finds nothing.
 */
namespace SaveSystem
{
    /// <summary>
    /// A bool that lives in the game's save under saveLocation.
    /// </summary>
    [System.Serializable]
    public class SavableBool : SavableField<bool>
    {
        /// <summary>
        /// Parameterless for the serializer; defaultValue stays false and saveLocation null.
        /// </summary>
        public SavableBool()
        {
        }

        public SavableBool(bool defaultValue, string saveLocation)
        {
            this.defaultValue = defaultValue;
            this.saveLocation = saveLocation;
        }

        protected override bool Read(out bool value) => GameManager.HasBool(saveLocation, out value);
        protected override void Write(bool value) => GameManager.SetVariable(saveLocation, value);

        public static implicit operator bool(SavableBool savableBool)
        {
            return savableBool.Value;
        }
    }
}
