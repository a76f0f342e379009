/*
 * Lists what a host calls on the BCF views control; AsControl hands back the control itself so the
 * host can place it in a form.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BcfAdmin.Entity;

namespace BcfAdmin.UI.Interface
{
    /// <summary>
    /// What a host program calls on the BCF views control.
    /// </summary>
    public interface IBcfControl
    {
        void vSetOwnerForm(Form ownerForm);
        /// <summary>
        /// componentInfos is passed by ref, so the implementation can give the caller back a
        /// different array.
        /// </summary>
        void vResumeGetView(bool boAccept, double dViewX, double dViewY, double dViewZ,
            double dDirX, double dDirY, double dDirZ, double dUpX, double dUpY, double dUpZ,
            double dFieldOfView, string sSpatialStructureElement, ref string[] componentInfos);
        void vResumeCaptureComponents(bool boAccept, string[] componentInfos);
        void vAddTopicAtStartup(string sTextOfTopicToAdd);
        string[] GetComponentsAddedFromColl();
        void vSetAsSimpleLayout();
        void vSaveChanges();
        void vOk();
        void vLoadNewBcfFolder(string sPathToBcfDir);
        void vAddTopics(BindingList<TopicData> topics);
        void vClearTopics();
        void vRefreshView();
        Control AsControl();
    }
}
