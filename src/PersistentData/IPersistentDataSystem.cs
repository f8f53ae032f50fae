namespace CyneRen.PersistentData
{
    /// <summary>
    /// Key-value storage; the flag chooses the protected store where an implementation has one.
    /// </summary>
    public interface IPersistentDataSystem
    {
        bool DataExists(string key, bool isProtected = false);
        T Load<T>(string key, bool isProtected = false);
        void Save<T>(string key, T value, bool protect = false);
    }
}
