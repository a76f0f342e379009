/*
 * Two exception types that differ only in the HResult they set, 100 and 101, so they can be told
 * apart by code as well as by type.
 */
using System;

namespace ETS.Exceptions
{
    [Serializable]
    public class OblaLorXmlMissingOrCorruptException : Exception
    {
        public OblaLorXmlMissingOrCorruptException() : base()
        {
            HResult = 100;
        }
    }

    [Serializable]
    public class OblaLorCancelledException : Exception
    {
        public OblaLorCancelledException() : base()
        {
            HResult = 101;
        }
    }
}
