// Stand-in for iwantedue.Windows.Forms.OutlookDataObject (mail-program drag and drop): reads the
// file names of a "FileGroupDescriptor" stream and hands on the "FileContents" streams.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace iwantedue.Windows.Forms
{
    public class OutlookDataObject
    {
        // A FILEGROUPDESCRIPTORA is a 4-byte count followed by 332-byte FILEDESCRIPTORA records
        // whose 260-byte file name starts at offset 72.
        private const int m_iDescriptorSize = 332;
        private const int m_iFileNameOffset = 72;
        private readonly IDataObject m_data;

        public OutlookDataObject(IDataObject data)
        {
            m_data = data;
        }

        /// <summary>
        /// "FileGroupDescriptor" gives the file names as string[], "FileContents" the contents as
        /// MemoryStream[]; other formats come from the wrapped data object.
        /// </summary>
        public object GetData(string sFormat)
        {
            object data = m_data.GetData(sFormat);
            if (sFormat == "FileGroupDescriptor")
            {
                byte[] descriptor = ((MemoryStream)data).ToArray();
                int iCount = System.BitConverter.ToInt32(descriptor, 0);
                List<string> fileNames = new List<string>();
                for (int i = 0; i < iCount; i++)
                {
                    int iStart = 4 + i * m_iDescriptorSize + m_iFileNameOffset;
                    int iEnd = iStart;
                    while (iEnd < iStart + 260 && descriptor[iEnd] != 0)
                        iEnd++;
                    fileNames.Add(Encoding.Default.GetString(descriptor, iStart, iEnd - iStart));
                }
                return fileNames.ToArray();
            }
            if (sFormat == "FileContents" && data is MemoryStream)
            {
                return new MemoryStream[] { (MemoryStream)data };
            }
            return data;
        }
    }
}
