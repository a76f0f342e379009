using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ETS;
using ETS.Entities;
using Xunit;

namespace Tests.Ets
{
    public class HelperTests
    {
        [Fact]
        public void EtsMap_KeepsOneMappingPerProductAndLooksUpEmptyTypes()
        {
            using (TestFolder folder = new TestFolder())
            {
                FakeHost host = Sample.Host(folder.Path);
                EtsMap map = new EtsMap(host, folder.Path);
                Assert.Equal("", map.sGetWeldavikType("P-1"));

                map.vStore(new List<DeviceWrapper> {
                    new DeviceWrapper { sDeviceId = "x", sProductRefId = "P-1", sWeldavikType = "1;1;A" },
                    new DeviceWrapper { sDeviceId = Sample.sDimmer, sProductRefId = "P-2", sWeldavikType = "" },
                    new DeviceWrapper { sDeviceId = "y", sProductRefId = "P-1", sWeldavikType = "2;2;B" } });

                EtsMap reloaded = new EtsMap(null, folder.Path);
                Assert.Equal("2;2;B", reloaded.sGetWeldavikType("P-1"));
                Assert.Equal(new List<string> { "2;2;B", "12;4;ART-2" }, reloaded.GetWeldavikTypeList());
                Assert.Throws<System.NullReferenceException>(() => reloaded.vStore(new List<DeviceWrapper> { new DeviceWrapper { sProductRefId = "P-3" } }));
            }
        }

        [Fact]
        public void ManufacturerInfo_MapsNamesAndKnxIds()
        {
            Classification classification = new Classification { Table = new[] {
                new ClassificationEntry { Name = "Gira", ExternID = new[] { new ClassificationExternID { Type = "DIN", Value = "x" }, new ClassificationExternID { Type = "KNX", Value = "8" } } } } };
            ManufacturerInfo info = new ManufacturerInfo(classification);

            Assert.Equal(8, info.GetIdFromName("Gira"));
            Assert.Equal("Gira", info.sGetNameFromId(8));
            Assert.Equal(0, info.GetIdFromName("Jung"));
            Assert.Equal("", info.sGetNameFromId(9));
            Assert.Equal("", new ManufacturerInfo().sGetNameFromId(8));
        }

        [Fact]
        public void ProductDetail_ListsDetailsInDisplayOrder()
        {
            List<string> details = new List<string>();
            foreach (string sKey in new[] { "12", "1", "2", "3", "10", "14", "15", "16", "21", "26", "27", "28" })
                details.Add(sKey + "|Name" + sKey + (sKey == "3" ? "|45" : ""));
            details.Add(null);

            List<ProductDetail> list = ProductDetail.CreateListFromArray(details.ToArray());

            Assert.Equal("Name1", list[0].Name);
            Assert.Equal("45", list[2].Value);
            Assert.Null(list[0].Value);
            Assert.Equal("Name12", list[11].Name);
            Assert.Throws<KeyNotFoundException>(() => ProductDetail.CreateListFromArray(new[] { "1|a" }));
            Assert.Throws<System.IndexOutOfRangeException>(() => ProductDetail.CreateListFromArray(new[] { "no bar" }));
        }

        [Fact]
        public void TreeStructure_RestoresExpansionByPositionAndExpandsAllWithoutState()
        {
            using (TestFolder folder = new TestFolder())
            using (TreeView tree = new TreeView())
            {
                Directory.CreateDirectory(folder.Combine("KNX"));
                TreeNode root = tree.Nodes.Add("root");
                TreeNode open = root.Nodes.Add("open");
                open.Nodes.Add("leaf");
                TreeNode closed = root.Nodes.Add("closed");
                closed.Nodes.Add("leaf");
                root.Expand();
                open.Expand();
                new TreeStructure(folder.Path, tree).vClose();
                tree.CollapseAll();

                new TreeStructure(folder.Path, tree).vRestoreState();

                Assert.Equal(new[] { true, true, false }, new[] { root.IsExpanded, open.IsExpanded, closed.IsExpanded });
                File.WriteAllBytes(folder.Combine("KNX", "treestate.dat"), new byte[] { 9, 0, 0, 0, 1 });
                tree.CollapseAll();
                new TreeStructure(folder.Path, tree).vRestoreState();
                Assert.True(closed.IsExpanded);
            }
        }
    }
}
