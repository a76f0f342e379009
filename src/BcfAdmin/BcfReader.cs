using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using BcfAdmin.Entity;
using static ClrLib.FileSystem;
using ClrLib.Localization;


namespace BcfAdmin
{
    /// <summary>
    /// Loads BCF topic folders into a TopicData list. A topic whose Guid is already in the list
    /// replaces that entry, and the old comments are merged in.
    /// </summary>
    public class BcfReader
    {
        private readonly ILocalizationWrapper m_localization;

        public BcfReader(ILocalizationWrapper localization)
        {
            m_localization = localization;
        }

        // open/read .bcfzip
        public BindingList<TopicData> vOpenBcfZip(string sFilename, BindingList<TopicData> existingTopicData, string sPathToBcfDir, TempDir tempFile,bool boComponentsDisabled)
        {
            BindingList<TopicData> topicData = new BindingList<TopicData>();

            try
            {
                ClrLib.ZipSystem zip = new ClrLib.ZipSystem();
                zip.vLoad(sFilename);
                zip.vExtract(tempFile.Path);
                // The zip is extracted into the temp folder first, and then parsed exactly like an
                // unpacked folder.
                topicData = vOpenBcfFolder(tempFile.Path, existingTopicData, sPathToBcfDir,boComponentsDisabled);
            }
            catch (Exception)
            {
                // Any failure in loading, extracting or parsing reaches the caller as this one
                // localized message.
                throw new Exception(m_localization.Localize("ERROR_READING_BCF"));
            }

            return topicData;
        }

        // OpenBcfFolder - opens and parses the contents of an unzipped BCF
        // returns array of BCF topics (which contain info for viewpints and issues)
        public BindingList<TopicData> vOpenBcfFolder(string sPathToRootFolder, BindingList<TopicData> topicDataList, string sPathToBcfDir, bool boComponentsDisabled)
        {
            // check if file/folder order is known
            string sOrderPath = Path.Combine(sPathToRootFolder, "topic_order.dat");

            // Folders named in topic_order.dat come first, in file order. Any other subfolders are
            // appended after them.
            List<string> folderNameToRead = new List<string>();
            // file order file exists
            if (File.Exists(sOrderPath))
            {
                // read in the order file
                folderNameToRead.AddRange(new List<string>(File.ReadAllLines(sOrderPath)));
            }
            // handle list to load topics from folders
            foreach (string strFolderRead in new List<string>(Directory.GetDirectories(sPathToRootFolder)))
            {
                // Matching is by folder name only, so a folder already listed in the order file is
                // not added a second time.
                if (folderNameToRead.Contains(Path.GetFileName(strFolderRead)) == false)
                {
                    folderNameToRead.Add(Path.GetFileName(strFolderRead));
                }
            }

            // loop through all topic folders
            foreach (string strFolderPath in folderNameToRead)
            {
                // create path to current topic folder
                string sTopicFolder = Path.Combine(sPathToRootFolder, strFolderPath);

                // only topic folders inside the root folder are read
                if (!bIsInsideFolder(sPathToRootFolder, sTopicFolder))
                {
                    // An order line such as "..\x" resolves above the root and is skipped. An
                    // empty line resolves to the root itself and passes this check.
                    continue;
                }

                // if current topic folder has a markup file
                if (File.Exists(Path.Combine(sTopicFolder, "markup.bcf")))
                {
                    // read the markup file into a Markup Class
                    Markup objMarkup = ReadMarkup(sTopicFolder);
                    VisualizationInfo objVisualization = ReadVisInfo(sTopicFolder);

                    // if file missing, exception
                    if (objMarkup == null)
                    {
                        // The file exists at this point, so null means the markup could not be
                        // deserialized. This aborts the whole load, but topics already added to
                        // the passed list stay in it.
                        throw new FileNotFoundException(m_localization.Localize("MISSING_COMMENT_FILE") + ": " + sTopicFolder);
                    }
                    // If a viewpoint.bcfv doesn't exist there will be no visualization info. So create an empty Visinfo.
                    if (objVisualization == null)
                    {
                        objVisualization = new VisualizationInfo();
                    }

                    // create default/dummy entry for current topic folder
                    TopicData currTopicData = new TopicData(objMarkup.Topic.Title, objMarkup.Topic.ReferenceLink);
                    currTopicData.VisInfo = objVisualization;
                    currTopicData.sGuid = objMarkup.Topic.Guid;
                    currTopicData.Comments = new DataSourceList<Comment>();
                    currTopicData.Components = new DataSourceList<ComponentWrapper>();

                    // add comments, assume this is only comments in a topic folder
                    if (objMarkup.Comment != null)
                    {
                        foreach (Comment objComment in objMarkup.Comment)
                        {
                            currTopicData.Comments.Add(objComment);
                        }
                    }

                    // loop through header files
                    if (objMarkup.Header != null)
                    {
                        foreach(HeaderFile header in objMarkup.Header)
                        {
                            currTopicData.HeaderFiles.Add(header);
                        }
                    }

                    // loop through components and add to markup.Components
                    if (!boComponentsDisabled && objVisualization.Components != null)
                    {
                        foreach (Component objComponent in objVisualization.Components)
                        {
                            // Name starts out as the IfcGuid.
                            currTopicData.Components.Add(new ComponentWrapper{Component = objComponent, Name = objComponent.IfcGuid});
                        }
                    }

                    // handle viewpoints
                    string sPngFile = Path.Combine(sTopicFolder, "snapshot.png");
                    if (File.Exists(sPngFile))
                    {
                        currTopicData.sPngPath = sPngFile;
                    }

                    bool boAlreadyLoaded = false;
                    for (int i = 0; i < topicDataList.Count; ++i)
                    {
                        if (topicDataList[i].sGuid.CompareTo(currTopicData.sGuid) == 0)
                        {
                            // Merging before the replace keeps old comments that are missing from
                            // the new file.
                            mergeComments(topicDataList[i], currTopicData);

                            // The replace happens in place, so the topic keeps its list position.
                            // The loop does not stop, so every entry with this Guid is replaced.
                            topicDataList[i] = currTopicData;
                            boAlreadyLoaded = true;
                        }
                    }

                    if (!boAlreadyLoaded)
                    {
                        topicDataList.Add(currTopicData);
                    }
                }
            }

            // This is the same list instance the caller passed in, now modified.
            return topicDataList;
        }

        private static bool bIsInsideFolder(string sRoot, string sPath)
        {
            char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // GetFullPath resolves "..". Trimming makes "C:\r\" equal to "C:\r".
            string sFullRoot = Path.GetFullPath(string.IsNullOrEmpty(sRoot) ? "." : sRoot).TrimEnd(separators);
            string sFullPath = Path.GetFullPath(string.IsNullOrEmpty(sPath) ? "." : sPath).TrimEnd(separators);
            return sFullPath.Equals(sFullRoot, StringComparison.OrdinalIgnoreCase)
                || sFullPath.StartsWith(sFullRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The new copy of a comment wins unless its Date is strictly earlier than the existing
        /// one. For example, if the existing copy is dated 10:00 and the new one 09:00, the
        /// existing copy is kept. Comments that exist only in the old topic are appended at the
        /// end.
        /// </summary>
        private void mergeComments(TopicData exististingTd, TopicData newTd)
        {
            // merge the comments, and return the latest one
            for (int i = 0; i < exististingTd.Comments.Count; ++i)
            {
                bool commentFound = false;
                for (int j = 0; j < newTd.Comments.Count; ++j)
                {
                    if (newTd.Comments[j].Guid.CompareTo(exististingTd.Comments[i].Guid) == 0)
                    {
                        if (newTd.Comments[j].Date.CompareTo(exististingTd.Comments[i].Date) < 0)
                        {
                            // keep latest comment
                            newTd.Comments[j] = exististingTd.Comments[i];
                        }

                        commentFound = true;
                    }
                }
                if (!commentFound)
                {
                    newTd.Comments.Add(exististingTd.Comments[i]);
                }
            }
        }

        /// <summary>
        /// This rewrites markup.bcf on disk before reading it. Errors from that rewrite are not
        /// caught here. Deserialization errors return null.
        /// </summary>
        private Markup ReadMarkup(string sDir)
        {
            // build path to markup file
            string sMarkupFilePath = Path.Combine(sDir, "markup.bcf");

            // handle bad comment status
            vHandleWrongCommentStatus(sMarkupFilePath);

            try
            {
                // open stream for markup file; it is closed on errors too
                using (Stream markupStream = new FileStream(sMarkupFilePath, FileMode.Open))
                {
                    // create serializer for Markup class (ie the xml markup file)
                    XmlSerializer markupSerializer = XmlSerializer.FromTypes(new Type[] { typeof(Markup) })[0];

                    // read in the markup file using the serializer
                    Markup newMarkup = (Markup)markupSerializer.Deserialize(markupStream);
                    markupStream.Close();

                    // return the markup
                    return newMarkup;
                }
            }
            catch (Exception)
            {
                // return null if error happened
                return null;
            }
        }

        /// <summary>
        /// A missing viewpoint.bcfv throws inside the try, so it yields null.
        /// </summary>
        private VisualizationInfo ReadVisInfo(string sDir)
        {
            // build path to viewpoint file
            string sViewpointFilePath = Path.Combine(sDir, "viewpoint.bcfv");

            try
            {
                // open stream for file; it is closed on errors too
                using (Stream viewpointStream = new FileStream(sViewpointFilePath, FileMode.Open))
                {
                    // create serializer for VisualizationInfo class
                    XmlSerializer vizInfoSerializer = XmlSerializer.FromTypes(new Type[] { typeof(VisualizationInfo) })[0];
                    // read in the viewpoint
                    VisualizationInfo vizInfo = (VisualizationInfo)vizInfoSerializer.Deserialize(viewpointStream);
                    viewpointStream.Close();

                    return vizInfo;
                }
            }
            catch (Exception)
            {
                // return null if error happened
                return null;
            }
        }

        // CommentStatus enum is missing some
        private void vHandleWrongCommentStatus(string sPathToMarkup)
        {
            XmlDocument markup = new XmlDocument();
            markup.Load(sPathToMarkup);
            foreach (XmlNode item in markup["Markup"].ChildNodes)
            {
                // For a string argument, IsDefined matches member names only, and the match is
                // case-sensitive.
                if (item.Name.CompareTo("Comment") == 0 && !Enum.IsDefined(typeof(CommentStatus), item["Status"].InnerText))
                {
                    item["Status"].InnerText = CommentStatus.Unknown.ToString();
                }
            }
            markup.Save(sPathToMarkup);
        }
    }
}
