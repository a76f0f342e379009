using System.IO;

namespace Tests.BcfAdmin
{
    /// <summary>
    /// Writes BCF 1.0 topic folders as another program would.
    /// </summary>
    public static class BcfFiles
    {
        public static string sWriteTopic(string sRoot, string sGuid, string sTitle, params string[] comments)
        {
            string sDir = Path.Combine(sRoot, sGuid);
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "markup.bcf"),
                "<?xml version=\"1.0\"?><Markup><Header><File IfcProject=\"P1\" isExternal=\"true\"><Filename>a.ifc</Filename><Date>2020-01-01T00:00:00</Date></File></Header>"
                + "<Topic Guid=\"" + sGuid + "\"><ReferenceLink>http://example.invalid/" + sGuid + "</ReferenceLink><Title>" + sTitle + "</Title></Topic>"
                + string.Join("", comments) + "</Markup>");
            return sDir;
        }

        public static string sComment(string sGuid, string sStatus, string sDate, string sText)
        {
            return "<Comment Guid=\"" + sGuid + "\"><VerbalStatus>open</VerbalStatus><Status>" + sStatus + "</Status><Date>" + sDate
                + "</Date><Author>ann</Author><Comment>" + sText + "</Comment></Comment>";
        }
    }
}
