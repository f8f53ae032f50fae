namespace CyneRen.Language
{
    /// <summary>
    /// Language settings; bound with ILocalisedStringProvider to the same LanguageSystem. No
    /// setting is changed in this part of the game.
    /// </summary>
    public interface ILanguageSettingsManager
    {
    }
}
