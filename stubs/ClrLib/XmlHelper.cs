// Stand-in for the maker's shared library ClrLib (not to be had): XML helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ClrLib
{
    public class XmlHelper
    {
        /// <summary>
        /// Reads a T from the file; with boThrowOnError false a failure gives default(T).
        /// </summary>
        public T Deserialize<T>(string sPath, bool boThrowOnError)
        {
            try
            {
                using (Stream stream = File.OpenRead(sPath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                if (boThrowOnError)
                    throw;
                return default(T);
            }
        }
    }

    /// <summary>
    /// A dictionary that can be stored with the settings.
    /// </summary>
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
