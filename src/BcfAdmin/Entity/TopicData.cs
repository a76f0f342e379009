using System;
using System.Collections.Generic;

namespace BcfAdmin.Entity
{
    /// <summary>
    /// One BCF topic as the grids show it: title and reference, its comments, components, header
    /// files, viewpoint and snapshot.
    /// </summary>
    public class TopicData
    {
        public string sTitle { get; set; }
        public string sReference { get; set; }

        /// <summary>
        /// A new topic gets a new lower-case guid, the form the delete step compares with.
        /// </summary>
        public string sGuid { get; set; }
        public string sPngPath { get; set; }
        public VisualizationInfo VisInfo { get; set; }
        public DataSourceList<Comment> Comments { get; set; }
        public DataSourceList<ComponentWrapper> Components { get; set; }
        public List<HeaderFile> HeaderFiles { get; private set; }

        /// <summary>
        /// Used by the grid for its new row.
        /// </summary>
        public TopicData() : this("", "")
        {
        }

        public TopicData(string sTitle, string sReference)
        {
            this.sTitle = sTitle;
            this.sReference = sReference;
            sGuid = Guid.NewGuid().ToString().ToLower();
            Comments = new DataSourceList<Comment>();
            Components = new DataSourceList<ComponentWrapper>();
            HeaderFiles = new List<HeaderFile>();
        }
    }
}
