/*
 * Hosts a PlaceUI window for a plugin. Init stores the net interface, project folder, optional
 * floor GuidPair and tab index, then InitUi builds file lookup and localization, creates the
 * PlaceUI, selects the tab and shows it over the current process's main window. The Resume methods
 * pass the host's outcome of room drawing, device placing, view capture and area definition back
 * to that window. Init, Abort and the Resume methods catch every exception and show it in a
 * message box; SetCurrentStorey drops its exceptions silently.
 */
using System;
using System.Windows.Forms;
using weldavik.ets.bridge.net;
using ETS.UI;
using ClrLib;
using ClrLib.Localization;
using ETS.Entities;
using ETS.Util;


namespace ETS
{
    public class PlaceModule : IDisposable
    {
        private ETSPluginNetInterface   m_netInterface    = null;
        private PlaceUI                 m_placeUI         = null;
        private string                  m_sPrjDir;
        /// <summary>
        /// Left unset when Init gets a null or empty string, and handed to PlaceUI in that state.
        /// </summary>
        private GuidPair                m_currentFloorGuidPair;
        /// <summary>
        /// Kept only until InitUi selects this tab on the new window.
        /// </summary>
        private int                     m_iTabIndexToShow;

        private ILocalizationWrapper    m_localization = null;
        private WeldavikFileLocations        m_weldavikFileSearch = null;

        /// <summary>
        /// Passes false, so Dispose(bool) releases nothing here; the PlaceUI is disposed only
        /// through an explicit Dispose call.
        /// </summary>
        ~PlaceModule()
        {
            this.Dispose(false);
        }

        public void Init(ETSPluginNetInterface netInterface,
                         string prjDir,
                         string iniDir,
                         string currentFloorGuidPair,
                         int tabIndexToShow)
        {
            try
            {
                m_netInterface = netInterface;
                m_sPrjDir = prjDir;

                if (!string.IsNullOrEmpty(currentFloorGuidPair))
                {
                    m_currentFloorGuidPair = new GuidPair(currentFloorGuidPair);
                }

                m_iTabIndexToShow = tabIndexToShow;

                // Runs after all fields are assigned, because InitUi reads the net interface,
                // floor pair and tab index.
                this.InitUi(iniDir);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        private void InitUi(string sIniDir)
        {
            try
            {
                // The ini path is sIniDir joined with "WeldavikMain.ini"; a null sIniDir makes
                // Path.Combine throw, which lands in the catch below.
                m_weldavikFileSearch = new WeldavikFileLocations(new FileSystem(), System.IO.Path.Combine(sIniDir, "WeldavikMain.ini"));
                m_localization = new ETSLocalization(new weldavik.bridge.Localization());
                m_placeUI = new PlaceUI(m_localization,
                                        m_weldavikFileSearch,
                                        m_netInterface,
                                        m_currentFloorGuidPair,
                                        3);
                // The tab is chosen before Show so the window opens on it.
                m_placeUI.ShowTab(m_iTabIndexToShow);
                // The window is parented to the main window of the process this code runs in.
                m_placeUI.Show(new WindowsWrapper(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle));
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void Abort()
        {
            try
            {
                // Throws if Init never created the window; the catch then shows that exception
                // instead.
                m_placeUI.Close();
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void ResumeDrawRoom(bool accept)
        {
            try
            {
                m_placeUI.vResumeDrawRoom(accept);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void ResumePlaceDevice(bool accept, string roomGuid)
        {
            try
            {
                m_placeUI.ResumePlaceDevice(accept, roomGuid);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void ResumeGetView(sbyte boAccept,
                                  double viewX, double viewY, double viewZ,
                                  double dirX, double dirY, double dirZ,
                                  double upX, double upY, double upZ,
                                  double fieldOfView,
                                  string spatialStructureElement,
                                  ref string[] pComponentGuids)
        {
            try
            {
                // Convert.ToBoolean treats any nonzero sbyte as true: 0 gives false, 1 or -1 gives
                // true. The GUID array is passed by ref, so any array PlaceUI assigns reaches the
                // caller.
                m_placeUI.vResumeGetView(Convert.ToBoolean(boAccept), 
                                               viewX, viewY, viewZ, 
                                               dirX, dirY, dirZ, 
                                               upX, upY, upZ, 
                                               fieldOfView, 
                                               spatialStructureElement, 
                                               ref pComponentGuids);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void ResumeDefineArea(bool accept)
        {
            try
            {
                m_placeUI.vResumeDefineArea(accept);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.ToString());
            }
        }

        public void SetCurrentStorey(string sStoreyGuidPair)
        {
            try
            {
				// A storey change that arrives before the window exists is ignored. A malformed
				// GuidPair string or a PlaceUI failure is swallowed by the empty catch.
				if (m_placeUI != null)
				{
					m_placeUI.vSetCurrentStorey(new GuidPair(sStoreyGuidPair));
				}
			}
            catch (Exception)
            {
                
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already released the window, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_placeUI != null)
                {
                    m_placeUI.Dispose();
                    // Clearing the field makes a second Dispose call a no-op.
                    m_placeUI = null;
                }
            }
        }
    }
}
