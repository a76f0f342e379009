using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using BcfAdmin;
using BcfAdmin.Entity;
using ClrLib;
using Xunit;

namespace Tests.BcfAdmin
{
    public class BcfReaderTests
    {
        private readonly BcfReader m_reader = new BcfReader(new IdLocalization());

        [Fact]
        public void OpenFolder_ReadsOrderFileFirstAndMapsUnknownStatus()
        {
            using (TestFolder folder = new TestFolder())
            {
                BcfFiles.sWriteTopic(folder.Path, "aaaa", "First by name", BcfFiles.sComment("c1", "Critical", "2020-01-02T10:00:00", "text"));
                string sSecond = BcfFiles.sWriteTopic(folder.Path, "bbbb", "Listed first");
                File.WriteAllBytes(Path.Combine(sSecond, "snapshot.png"), new byte[] { 1 });
                File.WriteAllText(Path.Combine(sSecond, "viewpoint.bcfv"), "<VisualizationInfo><Components><Component IfcGuid=\"ifc1\"><OriginatingSystem>x</OriginatingSystem></Component></Components></VisualizationInfo>");
                File.WriteAllLines(folder.Combine("topic_order.dat"), new[] { "bbbb", @"..\outside" });

                BindingList<TopicData> topics = m_reader.vOpenBcfFolder(folder.Path, new BindingList<TopicData>(), folder.Path, false);

                Assert.Equal(new[] { "Listed first", "First by name" }, new[] { topics[0].sTitle, topics[1].sTitle });
                Assert.Equal("http://example.invalid/bbbb", topics[0].sReference);
                Assert.Equal(Path.Combine(sSecond, "snapshot.png"), topics[0].sPngPath);
                Assert.Equal("ifc1", topics[0].Components[0].Name);
                Assert.Equal("a.ifc", topics[1].HeaderFiles[0].Filename);
                Assert.Equal(CommentStatus.Unknown, topics[1].Comments[0].Status);
                Assert.Equal("text", topics[1].Comments[0].Comment1);
            }
        }

        [Fact]
        public void OpenFolder_ReplacesLoadedTopicInPlaceAndMergesComments()
        {
            using (TestFolder folder = new TestFolder())
            {
                BindingList<TopicData> topics = new BindingList<TopicData>();
                TopicData other = new TopicData("other", "");
                TopicData old = new TopicData("old", "") { sGuid = "aaaa" };
                old.Comments.Add(new Comment { Guid = "kept", Comment1 = "only old", Date = new DateTime(2020, 1, 1) });
                old.Comments.Add(new Comment { Guid = "newer", Comment1 = "old text", Date = new DateTime(2020, 1, 5) });
                topics.Add(old);
                topics.Add(other);
                BcfFiles.sWriteTopic(folder.Path, "aaaa", "new", BcfFiles.sComment("newer", "Info", "2020-01-03T00:00:00", "new text"));

                m_reader.vOpenBcfFolder(folder.Path, topics, folder.Path, false);

                Assert.Equal(2, topics.Count);
                Assert.Equal("new", topics[0].sTitle);
                Assert.Equal(new[] { "old text", "only old" }, new[] { topics[0].Comments[0].Comment1, topics[0].Comments[1].Comment1 });
            }
        }

        [Fact]
        public void OpenFolder_DamagedMarkupFailsTheLoad()
        {
            using (TestFolder folder = new TestFolder())
            {
                string sDir = BcfFiles.sWriteTopic(folder.Path, "aaaa", "bad");
                File.WriteAllText(Path.Combine(sDir, "markup.bcf"), "<Markup><Topic Guid=\"a\"><Title>unclosed</Title></Topic><Comment><Status>Info</Status><Date>no date</Date></Comment></Markup>");

                Assert.Throws<FileNotFoundException>(() => m_reader.vOpenBcfFolder(folder.Path, new BindingList<TopicData>(), folder.Path, false));
            }
        }

        [Fact]
        public void OpenBcfZip_ReadsTopicsFromTheZip()
        {
            using (TestFolder folder = new TestFolder())
            using (FileSystem.TempDir tempDir = new FileSystem.TempDir())
            {
                Directory.CreateDirectory(folder.Combine("src"));
                BcfFiles.sWriteTopic(folder.Combine("src"), "aaaa", "zipped");
                ZipFile.CreateFromDirectory(folder.Combine("src"), folder.Combine("t.bcfzip"));

                BindingList<TopicData> topics = m_reader.vOpenBcfZip(folder.Combine("t.bcfzip"), new BindingList<TopicData>(), folder.Path, tempDir, false);

                Assert.Equal("zipped", topics[0].sTitle);
                Assert.Equal("ERROR_READING_BCF", Assert.Throws<Exception>(() => m_reader.vOpenBcfZip(folder.Combine("missing.bcfzip"), topics, folder.Path, tempDir, false)).Message);
            }
        }
    }
}
