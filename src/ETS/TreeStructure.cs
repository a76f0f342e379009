/*
 * Remembers which nodes of a TreeView are expanded across sessions, in the file KNX\treestate.dat
 * under the project folder. Nodes are keyed by their position in a depth-first walk from the first
 * root node. The constructor reads the map, and vSaveState and vRestoreState walk the tree with a
 * shared counter to record or reapply expansion. vClose records once more and writes the file.
 * Positions only line up while the tree keeps the same shape.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ClrLib;

namespace ETS
{
    public class TreeStructure
    {
        private TreeView m_treeView;
        private SerializableDictionary<int, bool> m_expandedMap = new SerializableDictionary<int, bool>();
        private TreeNode m_selectedNode;
        private int m_iNodeCount;
        private string m_treePath;

        public TreeStructure(string sPathToProject, TreeView treeView)
        {
            m_treeView = treeView;
            m_treePath = System.IO.Path.Combine(sPathToProject, @"KNX\treestate.dat");
            if (System.IO.File.Exists(m_treePath))
            {
                try
                {
                    // The reader owns the stream and closes it when it is disposed.
                    System.IO.Stream stream = new System.IO.FileStream(m_treePath,
                                               System.IO.FileMode.Open,
                                               System.IO.FileAccess.Read,
                                               System.IO.FileShare.None);

                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
                    {
                        SerializableDictionary<int, bool> expandedMap = new SerializableDictionary<int, bool>();
                        // File layout: an Int32 count, then for each entry an Int32 node position
                        // and a Boolean expanded flag. Any read error leaves an empty map.
                        int iCount = reader.ReadInt32();
                        for (int i = 0; i < iCount; i++)
                        {
                            int iKey = reader.ReadInt32();
                            expandedMap[iKey] = reader.ReadBoolean();
                        }
                        m_expandedMap = expandedMap;
                    }
                }
                catch (Exception)
                {
                    m_expandedMap = new SerializableDictionary<int, bool>();
                }
            }
        }

        public void vSaveState()
        {
            if (m_treeView != null)
            {
                // Save selected node
                m_selectedNode = m_treeView.SelectedNode;

                m_iNodeCount = 0;
                if (m_treeView.Nodes.Count > 0)
                    vSaveStateRec(m_treeView.Nodes[0]);
            }
        }

        public void vRestoreState()
        {
            // With no stored state, the whole tree is expanded instead.
            if (m_expandedMap.Count == 0 && m_treeView != null)
            {
                m_treeView.ExpandAll();
                return;
            }

            m_iNodeCount = 0;
            if (m_treeView != null && m_treeView.Nodes.Count > 0)
                vRestoreStateRec(m_treeView.Nodes[0]);

            // Restore selected node
            if (m_selectedNode != null)
            {
                // Only a node remembered by an earlier vSaveState in this session is reselected.
                m_treeView.SelectedNode = m_selectedNode;
            }
        }

        public void vClose()
        {
            vSaveState();

            try
            {
                System.IO.Stream stream = new System.IO.FileStream(m_treePath,
                                           System.IO.FileMode.Create,
                                           System.IO.FileAccess.Write,
                                           System.IO.FileShare.None);
                using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream))
                {
                    writer.Write(m_expandedMap.Count);
                    foreach (KeyValuePair<int, bool> entry in m_expandedMap)
                    {
                        writer.Write(entry.Key);
                        writer.Write(entry.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every node advances the counter, but only nodes with children get an entry. For example,
        /// a root with two leaf children records position 0 and leaves the counter at 3.
        /// </summary>
        private void vSaveStateRec(TreeNode treeNode)
        {
            if (treeNode != null && treeNode.Nodes.Count > 0)
            {
                m_expandedMap[m_iNodeCount++] = treeNode.IsExpanded;
                foreach (TreeNode node in treeNode.Nodes)
                    vSaveStateRec(node);
            }
            else m_iNodeCount++;
        }

        private void vRestoreStateRec(TreeNode treeNode)
        {
            if (treeNode != null && treeNode.Nodes.Count > 0)
            {
                try
                {
                    // The postfix increment happens before the lookup, so a position missing from
                    // the map throws, is swallowed, and still keeps the counter in step.
                    if (m_expandedMap[m_iNodeCount++])
                        treeNode.Expand();
                }
                catch (Exception)
                {
                }
                foreach (TreeNode node in treeNode.Nodes)
                    vRestoreStateRec(node);
            }
            else m_iNodeCount++;
        }
    }
}
