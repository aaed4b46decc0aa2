namespace SaveSystem
{
    /// <summary>
    /// A value that lives in the game's save under saveLocation. It is read and written at the moment
    /// it is used, so a change made elsewhere (by a dialogue, for example) is seen at once.
    /// </summary>
    [System.Serializable]
    public abstract class SavableField<T> : ISavableField
    {
        public T defaultValue;
        public string saveLocation;

        protected abstract bool Read(out T value);
        protected abstract void Write(T value);

        /// <summary>
        /// Gives defaultValue while the save holds no value of this type under saveLocation.
        /// </summary>
        public T Value
        {
            get => Read(out T value) ? value : defaultValue;
            set => Write(value);
        }

        /// <summary>
        /// Writes the default into the save when nothing is stored there yet.
        /// </summary>
        public void Initialize()
        {
            if (GameManager.Instance && !string.IsNullOrEmpty(saveLocation) && !GameManager.HasVariable(saveLocation))
                Write(defaultValue);
        }
    }
}
