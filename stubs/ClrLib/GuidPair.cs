// Stand-in for the maker's shared library ClrLib (not to be had): a storey's long and short guid.
namespace ClrLib
{
    /// <summary>
    /// Parses "LongGuid;ShortGuid".
    /// </summary>
    public class GuidPair
    {
        public string LongGuid { get; private set; }
        public string ShortGuid { get; private set; }

        public GuidPair(string sGuidPair)
        {
            string[] parts = sGuidPair.Split(';');
            LongGuid = parts[0];
            ShortGuid = parts[1];
        }
    }
}
