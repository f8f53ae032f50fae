namespace CyneRen.Language
{
    public interface ILocalisedStringProvider
    {
        string GetLocalisedString(string key);
    }
}
