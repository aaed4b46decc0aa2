/*
 * Contract with one parameterless Initialize method that returns nothing.
 */
namespace SaveSystem
{
    public interface ISavableField
    {
        void Initialize();
    }
}
