// Stand-in for the maker's shared library ClrLib (not to be had): the localization interface.
namespace ClrLib.Localization
{
    /// <summary>
    /// Looks up the text shown for a string id.
    /// </summary>
    public interface ILocalizationWrapper
    {
        string Localize(string stringId);
    }
}
