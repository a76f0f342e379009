/*
 * Fills a content-mapper tree with device articles fetched through the ETSPluginNetInterface and
 * supplies preview image paths for them. vSetContentOnTreeNodes walks every node recursively. A
 * tag of the form "a:b" is replaced by a list of DeviceContent built from the articles the
 * interface returns for that pair. Nodes that get no articles are collected and pruned afterward,
 * together with ancestors left with no other children. The interface, path and boIsInDistributer
 * flag given to the constructor are shared by the article and preview calls.
 */
using ClrLib.ContentMapper;
using ClrLib.Controls.ContentMapper.Entities;
using ClrLib.Util;
using weldavik.ets.bridge.net;
using ETS.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace ETS.Controllers
{
    public class ETSMapperCtrl : IContentMapperCtrl
    {
        public IContent SelectedContent { get; set; }

        public bool boLastFilterNodeIsTag
        {
            get { return true; }
        }

        public bool boSupportImport()
        {
            return false;
        }

        public string[] GetFilter()
        {
            return m_filter;
        }

        public bool boHideExtraData
        {
            get { return true; }
        }

        public ETSMapperCtrl(ETSPluginNetInterface netInterface, string[] filter, string sPathToKnx, bool boIsInDistributer)
        {
            m_netInterface = netInterface;
            m_filter = filter;
            m_sPathToKnx = sPathToKnx;
            m_boIsInDistributer = boIsInDistributer;
        }

        /// <summary>
        /// Two passes: all tags are replaced first and empty nodes are removed afterward, so no
        /// node collection changes while it is being enumerated.
        /// </summary>
        public void vSetContentOnTreeNodes(TreeNodeCollection treeNodeCollection, Stream xmlStream)
        {
            List<TreeNode> nodesToDelete = new List<TreeNode>();
            vPopulateFilterContent(treeNodeCollection, nodesToDelete);
            vDeleteNodes(nodesToDelete, treeNodeCollection);
        }

        public List<IContent> ImportContents(string sPathToImportFile)
        {
            return null;
        }

        /// <summary>
        /// Returns null for anything that isn't a DeviceContent, including null. Otherwise, with
        /// m_sPathToKnx "C:\Data" and sId "A1", the result is "C:\Data\Previews\A1.png", and the
        /// folder is created first if it is missing.
        /// </summary>
        public string sGetPreviewPath(IContent content)
        {
            DeviceContent dContent = content as DeviceContent;

            if (dContent != null)
            {
                string sPreviewPath = System.IO.Path.Combine(m_sPathToKnx, "Previews");
                string sPathToPreviewWithFileName = System.IO.Path.Combine(sPreviewPath, dContent.sId + ".png");
                Directory.CreateDirectory(sPreviewPath);

                // The path returned below is composed here, not taken from this call, and the
                // method does not check that the file exists.
                m_netInterface.SaveArticlePreview((int)dContent.iMainCtrl, dContent.iType, dContent.sId, m_boIsInDistributer);

                return sPathToPreviewWithFileName;
            }

            return null;
        }

        public bool bEvalLink(string url)
        {
            throw new NotImplementedException();
        }

        private void vPopulateFilterContent(TreeNodeCollection treeNodeCollection, List<TreeNode> nodesToDelete)
        {
            foreach (TreeNode node in treeNodeCollection)
            {
                if (node.Tag != null)
                {
                    // Tags are expected to be strings. The first part is used as iType and the
                    // second as iMainCtrl, so "3:7" calls GetArticles(7, 3, ...). Both parts must
                    // be integers, or Convert.ToInt32 throws FormatException.
                    var parts = (node.Tag as string).Split(':');

                    if (parts.Length == 2)
                    {
                        var content = new List<IContent>();

                        foreach (var line in m_netInterface.GetArticles(Convert.ToInt32(parts[1]), Convert.ToInt32(parts[0]), m_boIsInDistributer))
                        {
                            // Field 0 of each article line becomes the description and field 1 the
                            // id; any further fields are ignored.
                            var parameters = line.Split(';');
                            content.Add(new DeviceContent { sDescription = parameters[0], sId = parameters[1], iMainCtrl = Convert.ToUInt32(parts[1]), iType = Convert.ToInt32(parts[0]) });
                        }

                        // A node with no articles is only queued here and is removed later by
                        // vDeleteNodes.
                        if (content.Count == 0)
                        {
                            nodesToDelete.Add(node);
                        }
                        else
                        {
                            node.Tag = content;
                        }
                    }
                }

                // Recursion runs for every node, tagged or not and queued or not, so descendants
                // of a queued node can be queued too.
                vPopulateFilterContent(node.Nodes, nodesToDelete);
            }
        }

        /// <summary>
        /// Example: parent P has children A and B, and both are queued. When A is handled, P still
        /// has two children, so the walk stops and A is removed. When B is handled, P has one
        /// child, so P is collected, B is removed, and P is removed at the end.
        /// </summary>
        private void vDeleteNodes(List<TreeNode> nodesToDelete, TreeNodeCollection nodesToDeleteFrom)
        {
            List<TreeNode> parentNodes = new List<TreeNode>();

            foreach (var node in nodesToDelete)
            {
                for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                {
                    // The child count is checked before the node is removed, so an ancestor with a
                    // single child leads only to this node; the walk stops at the first ancestor
                    // that has other children.
                    if (parent.Nodes.Count == 1)
                    {
                        parentNodes.Add(parent);
                    }
                    else
                    {
                        break;
                    }
                }

                node.Remove();
            }

            foreach (var parentNode in parentNodes)
            {
                parentNode.Remove();
            }
        }

        public void vAccept(IContent content)
        {
            SelectedContent = content;
        }

        public void vAccept(string sContent)
        {
            throw new NotImplementedException();
        }

        public void vSaveTreeNodes(System.Windows.Forms.TreeNodeCollection treeNodeCollection)
        {
        }

        public Dictionary<string, string> ImportedFileInfo()
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, string> GetImportedFileInfo()
        {
            throw new NotImplementedException();
        }

        public ITreeViewSerializer TvXmlSerializer
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// These are set once in the constructor. GetFilter hands out the same m_filter array, not
        /// a copy, and the other three fields are passed to every interface call.
        /// </summary>
        private string[] m_filter;
        private ETSPluginNetInterface m_netInterface;
        private string m_sPathToKnx;
        private bool m_boIsInDistributer;


        public void vSaveTreeNodes(TreeNodeCollection treeNodeCollection, IMappingFile sExportFile)
        {
            throw new NotImplementedException();
        }

        public void ExportToArd(System.Windows.Forms.TreeNodeCollection treeNodeCollection, string sExportFileName)
        {
            throw new NotImplementedException();
        }

        public void ExtendContentWithSpecificData(List<IContent> contentToExtend)
        {
            throw new NotImplementedException();
        }

        public void ExtendContentWithSpecificData(List<IContent> contentToExtend, int dCommand)
        {
            throw new NotImplementedException();
        }
    }
}
