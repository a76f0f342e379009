/*
 * Runs the plugin's entry points: exporting host devices into a project file for the engineering
 * tool, importing an edited file back, and reading one device's data. Each entry point first calls
 * Init to take the project directory and manufacturer table from the host's directories. Export
 * starts from the stored reference copy, updates known devices, adds new ones to a default line
 * and builds a building/storey/room tree before writing both files. Import merges a chosen file
 * into the reference copy, stores product-to-type mappings through EtsMap and saves the result.
 * The open-file dialog is the resource released on Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClrLib;
using ClrLib.Localization;
using weldavik.bridge;
using weldavik.ets.bridge.net;
using ETS.Entities;
using ETS.Exceptions;
using ETS.Util;

namespace ETS
{
	public class EtsModule : IDisposable
	{
		private IFileSystem m_fileSystem;
		private WeldavikOpenFileDialog m_openFileDialog;
		private string m_sPrjDir;
		private string m_sIniDir;
    	/// <summary>
    	/// Loaded by Init on every public call and null before the first one; export, import and
    	/// FillDevice pass it on for manufacturer name and id lookups.
    	/// </summary>
    	private ManufacturerInfo m_manufacturerInfo;

		#region CTOR & DTOR
		/// <summary>
		/// Uses the real file system and a new dialog; the other constructor lets a caller pass
		/// both in.
		/// </summary>
		public EtsModule()
		{
			m_fileSystem = new FileSystem();
			m_openFileDialog = new WeldavikOpenFileDialog();
		}

		public EtsModule(IFileSystem fileSystem, WeldavikOpenFileDialog openFileDialog)
		{
			m_fileSystem = fileSystem;
			m_openFileDialog = openFileDialog;
		}

		/// <summary>
		/// The finalizer passes false, which Dispose(bool) treats as nothing to release.
		/// </summary>
		~EtsModule()
		{
			Dispose(false);
		}
		#endregion //CTOR & DTOR

		#region Export
		/// <summary>
		/// Init runs before the try, so its failures reach the caller. Anything thrown by the
		/// export itself is only shown in a message box and swallowed.
		/// </summary>
		public void Export(IDirectories directories, ETSPluginNetInterface netInterface, string exportPath, ICollection<LogicalDeviceNet> devices, string buildingGuid, int buildingNr, string buildingText, int etsVersion)
		{
			Init(directories);
			try
			{
				DoExport(netInterface, exportPath, devices, buildingGuid, buildingNr, buildingText, etsVersion);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Two files are produced: the export file for the engineering tool and oblalor.ddsint,
		/// the reference copy that later Import and FillDevice read back.
		/// </summary>
		private void DoExport(ETSPluginNetInterface netInterface, string sExportPath, ICollection<LogicalDeviceNet> devices, string sBuildingGuid, int iBuildingNr, string sBuildingText, int iEtsVersion)
		{
			ETSLocalization localization = new ETSLocalization(new Localization());
			string sPathToOblaLorXml = Path.Combine(m_sPrjDir, "oblalor.ddsint");

			// Starting from the reference copy when it exists lets devices exported before be
			// recognised and updated rather than added again.
			ProjectWrapper project = GetProject(netInterface, iEtsVersion, localization, sPathToOblaLorXml);
			List<LogicalDeviceNet> allDevices = new List<LogicalDeviceNet>();
			List<LogicalDeviceNet> newDevicesForPmn = new List<LogicalDeviceNet>();

            // Known devices are updated in place and new ones set aside for the default line;
            // allDevices collects every passed device for the cleanup before saving.
            for (int i = 0; i < devices.Count; ++i)
            {
                LogicalDeviceNet device = devices.ElementAt(i);
                if (project.IsDeviceInProject(device))
                    project.UpdateDevice(device);
                else
                    newDevicesForPmn.Add(device);

                allDevices.Add(device);
            }

			// The default line is expected to end with one empty slot per new device. For example,
			// with 10 instances and 3 new devices the start index is 7, so slots 7, 8 and 9 are
			// filled.
			Topology_tAreaLine defaultLine = project.GetOrCreateDefaultLine(newDevicesForPmn.Count);
			int defaultLineIndex = defaultLine.DeviceInstance.Length - newDevicesForPmn.Count;

			for (int i = 0; i < newDevicesForPmn.Count; i++)
			{
				LogicalDeviceNet device = newDevicesForPmn[i];
				defaultLine.DeviceInstance[i + defaultLineIndex] = new DeviceInstance_t();
				defaultLine.DeviceInstance[i + defaultLineIndex].ManufacturerID = m_manufacturerInfo.GetIdFromName(device.Manufacturer);
				defaultLine.DeviceInstance[i + defaultLineIndex].OrderNumber = device.OrderNumber != null ? device.OrderNumber : "";
				// Name takes the type string the host reports for the guid, and Description joins
				// the device name and description with a comma.
				defaultLine.DeviceInstance[i + defaultLineIndex].Name = netInterface.GetWeldavikType(device.Guid);
				defaultLine.DeviceInstance[i + defaultLineIndex].Description = device.Name + ", " + device.Description;
				defaultLine.DeviceInstance[i + defaultLineIndex].Id = device.Guid.ToUpper();
			}

			// Becomes true only when a room or distributor node is created. If no device creates
			// one, the building is left out and its storeys are not written either.
			bool boIncludeBuildingNode = false;
			List<BuildingPartHelper> storeys = new List<BuildingPartHelper>();

			for (int i = 0; i < devices.Count; i++)
			{
                boIncludeBuildingNode = ExportDevice(devices, iEtsVersion, boIncludeBuildingNode, storeys, i);
			}

            if (boIncludeBuildingNode)
			{
				// Building Node
				project.Installation[0].Buildings = new BuildingPart_t[1];
				project.Installation[0].Buildings[0] = new BuildingPart_t();
				project.Installation[0].Buildings[0].Number = iBuildingNr.ToString();
				project.Installation[0].Buildings[0].Name = sBuildingText;
				project.Installation[0].Buildings[0].Id = "PP-" + sBuildingGuid.ToUpper().Substring(1, sBuildingGuid.Length - 2);

				// Storeys
				project.Installation[0].Buildings[0].BuildingPart = new BuildingPart_t[storeys.Count];
				// Copies the helper tree into the arrays of the project model: storeys under the
				// building, rooms and distributors under each storey, and device references under
				// each of those.
				for (int a = 0; a < storeys.Count; a++)
				{
					project.Installation[0].Buildings[0].BuildingPart[a] = storeys[a].BuildingPart;
					project.Installation[0].Buildings[0].BuildingPart[a].BuildingPart = new BuildingPart_t[storeys[a].BuildingParts.Count];
					// Rooms
					for (int b = 0; b < storeys[a].BuildingParts.Count; b++)
					{
						project.Installation[0].Buildings[0].BuildingPart[a].BuildingPart[b] = storeys[a].BuildingParts[b].BuildingPart;
						int iDeviceInstanceRefCount = storeys[a].BuildingParts[b].DeviceInstanceRefs.Count;
						project.Installation[0].Buildings[0].BuildingPart[a].BuildingPart[b].DeviceInstanceRef = new DeviceInstanceRef_t[iDeviceInstanceRefCount];
						for (int c = 0; c < iDeviceInstanceRefCount; c++)
						{
							project.Installation[0].Buildings[0].BuildingPart[a].BuildingPart[b].DeviceInstanceRef[c] = storeys[a].BuildingParts[b].DeviceInstanceRefs[c];
						}
					}
				}
			}
			else
			{
				project.Installation[0].Buildings = new BuildingPart_t[0];
			}

            // A project without group addresses gets one placeholder, address 1 with an empty name
            // and a new GA- id; an existing list is kept as it is.
            if (project.Installation[0].GroupAddresses == null)
            {
                project.Installation[0].GroupAddresses = new GroupAddresses_tGroupAddress[1];
                project.Installation[0].GroupAddresses[0] = new GroupAddresses_tGroupAddress();
                project.Installation[0].GroupAddresses[0].Address = 1;
                project.Installation[0].GroupAddresses[0].Name = "";
                project.Installation[0].GroupAddresses[0].Id = "GA-" + Guid.NewGuid().ToString().ToUpper();
            }

			// export
            project.DeleteAllDevicesExcept(allDevices);
			// First save; it is reloaded below for the reference copy and overwritten at the end.
			project.vSaveProject(sExportPath);

			// The saved export is loaded again and marked PlacedInWeldavik with types set before it
			// is stored as oblalor.ddsint; the export file itself does not get these marks.
			ProjectWrapper pmnProject = new ProjectWrapper(localization, netInterface, iEtsVersion, sExportPath, m_manufacturerInfo);
			foreach(ProjectInstallation installation in pmnProject.Installation)
			{
				// Null area and line arrays are treated as empty.
				foreach (Topology_tArea topologyGroup in installation.Topology.Area ?? new Topology_tArea[0])
				{
					foreach (Topology_tAreaLine topologyGroupLine in topologyGroup.Line ?? new Topology_tAreaLine[0])
					{
						if (topologyGroupLine.DeviceInstance != null)
						{
							foreach (DeviceInstance_t deviceInstance in topologyGroupLine.DeviceInstance)
							{
                                deviceInstance.PlacedInWeldavik = true;
                                deviceInstance.WeldavikType = netInterface.GetWeldavikType(deviceInstance.Id);
							}
						}
					}
				}
                // Buildings, storeys and rooms are marked as well, three levels deep, with null
                // arrays skipped.
                if (installation.Buildings != null)
                {
                    foreach (BuildingPart_t building in installation.Buildings)
                    {
                        building.PlacedInWeldavik = true;
                        if (building.BuildingPart != null)
                        {
                            foreach (BuildingPart_t buildingLevel in building.BuildingPart)
                            {
                                buildingLevel.PlacedInWeldavik = true;
                                if (buildingLevel.BuildingPart != null)
                                {
                                    foreach (BuildingPart_t buildingRoom in buildingLevel.BuildingPart)
                                    {
                                        buildingRoom.PlacedInWeldavik = true;
                                    }
                                }
                            }
                        }
                    }
                }
			}
			pmnProject.vSaveProject(sPathToOblaLorXml);
			netInterface.RegisterFileToPMN(sPathToOblaLorXml);
			
			// Shortening descriptions happens only after oblalor.ddsint is written, so the
			// reference copy keeps the full text.
			foreach (ProjectInstallation installation in project.Installation)
			{
				foreach (Topology_tArea topologyGroup in installation.Topology.Area ?? new Topology_tArea[0])
				{
					foreach (Topology_tAreaLine topologyGroupLine in topologyGroup.Line ?? new Topology_tAreaLine[0])
					{
						if (topologyGroupLine.DeviceInstance != null)
						{
							foreach (DeviceInstance_t deviceInstance in topologyGroupLine.DeviceInstance)
							{
								deviceInstance.Description = Max80Chars(deviceInstance.Description);
							}
						}
					}
				}
			}

			// Ids are replaced by their EtsId only now, after the reference copy is saved.
			// oblalor.ddsint therefore keeps the host guids, while the export file carries the
			// EtsId values.
			SetDeviceIdFromEtsId(project);
			// Second save to the same path, now with shortened descriptions and swapped ids, and
			// then the file is registered with the host.
			project.vSaveProject(sExportPath);
			netInterface.RegisterFileToPMN(sExportPath);
		}

        /// <summary>
        /// Places device i into the storey list; devices with an empty StoreyNo are skipped.
        /// Otherwise a storey is found or created, and the device reference goes to its room, or to
        /// its distributor when a distributor name is set. The flag comes back true once any call
        /// has newly created a room or distributor.
        /// </summary>
        private static bool ExportDevice(ICollection<LogicalDeviceNet> devices, int iEtsVersion, bool boIncludeBuildingNode, List<BuildingPartHelper> storeys, int i)
        {
            LogicalDeviceNet device = devices.ElementAt(i);

            string deviceGuid = device.Guid.ToUpper();

            if (device.StoreyNo != "")
            {
                // A storey is matched by turning its id back into guid form: drop "PP-", wrap the
                // rest in braces and compare without case. For example, id "PP-AB12" matches guid
                // "{ab12}".
                BuildingPartHelper storey = storeys.Find(r => "{" + r.BuildingPart.Id.Substring(3).ToLower() + "}" == device.StoreyGuid.ToLower());

                // create storey node
                if (storey == null)
                {
                    storey = new BuildingPartHelper()
                    {
                        BuildingPart = new BuildingPart_t()
                    };
                    storey.BuildingPart.Name = device.StoreyName;
                    storey.BuildingPart.Number = device.StoreyNo;
                    storey.BuildingPart.Id = "PP-" + device.StoreyGuid.Replace("{", "").Replace("}", "").ToUpper();
					// Version 4 gives the storey the BuildingPart type; every other version uses
					// Building.
					if(iEtsVersion == 4)
					{
						storey.BuildingPart.Type = BuildingPartType_t.BuildingPart;
					}
					else
					{
                        storey.BuildingPart.Type = BuildingPartType_t.Building;
					}
                    storey.BuildingParts = new List<BuildingPartHelper>();
                    storeys.Add(storey);
                }

                DeviceInstanceRef_t deviceInstanceRef = new DeviceInstanceRef_t();
                // The reference is DI- plus the upper-cased guid with its outer braces trimmed.
                deviceInstanceRef.RefId = "DI-" + deviceGuid.Trim(new char[] { '{', '}' });

                // create room node
                if (device.RoomNo != "")
                {
                    // Rooms and distributors share the storey's BuildingParts list and are found
                    // by the same id-to-guid match.
                    BuildingPartHelper room = storey.BuildingParts.Find(r => "{" + r.BuildingPart.Id.Substring(3).ToLower() + "}" == device.RoomGuid.ToLower());
                    if (room == null)
                    {
                        room = new BuildingPartHelper()
                        {
                            BuildingPart = new BuildingPart_t()
                        };
                        room.BuildingPart.Name = device.RoomName;
                        room.BuildingPart.Number = device.RoomNo;

                        room.BuildingPart.Id = "PP-" + device.RoomGuid.Replace("{", "").Replace("}", "").ToUpper();
                        room.BuildingPart.Type = BuildingPartType_t.Room;
                        room.DeviceInstanceRefs = new List<DeviceInstanceRef_t>();
                        storey.BuildingParts.Add(room);
                        boIncludeBuildingNode = true;
                    }
                    // A device with a distributor is referenced only from the distributor, even
                    // when it also has a room.
                    if (string.IsNullOrEmpty(device.DistributerName))
                    {
                        room.DeviceInstanceRefs.Add(deviceInstanceRef);
                    }
                }
                // create distributor node
				if (!string.IsNullOrEmpty(device.DistributerName))
                {
                    BuildingPartHelper distributor = storey.BuildingParts.Find(r => "{" + r.BuildingPart.Id.Substring(3).ToLower() + "}" == device.DistributerGuid.ToLower());
                    if (distributor == null)
                    {
                        distributor = new BuildingPartHelper()
                        {
                            BuildingPart = new BuildingPart_t()
                        };
                        distributor.BuildingPart.Name = device.DistributerName;
                        distributor.BuildingPart.Id = "PP-" + device.DistributerGuid.Replace("{", "").Replace("}", "").ToUpper();
						// Version 3 and any unknown version get Cabinet; version 4 gets
						// DistributionBoard.
						if (iEtsVersion == 3)
							distributor.BuildingPart.Type = BuildingPartType_t.Cabinet;
						else if (iEtsVersion == 4)
							distributor.BuildingPart.Type = BuildingPartType_t.DistributionBoard;
						else
							// fallback for unknown etsVersion
							distributor.BuildingPart.Type = BuildingPartType_t.Cabinet;

						distributor.DeviceInstanceRefs = new List<DeviceInstanceRef_t>();
						storey.BuildingParts.Add(distributor);
                        boIncludeBuildingNode = true;
                    }
                    distributor.DeviceInstanceRefs.Add(deviceInstanceRef);
                }
            }

            return boIncludeBuildingNode;
        }
        /// <summary>
        /// Loads the reference copy when it exists; otherwise the project is built without a file.
        /// </summary>
        private ProjectWrapper GetProject(ETSPluginNetInterface netInterface, int iEtsVersion, ETSLocalization localization, string sPathToOblaLorXml)
        {
            ProjectWrapper project;
            if (File.Exists(sPathToOblaLorXml))
            {
                project = new ProjectWrapper(localization, netInterface, iEtsVersion, sPathToOblaLorXml, m_manufacturerInfo);
            }
            else
            {
                project = new ProjectWrapper(localization, netInterface, iEtsVersion, m_manufacturerInfo);
            }
            return project;
        }

        /// <summary>
        /// Every device instance with a non-blank EtsId gets it as its Id, and the EtsId is
        /// cleared, so a second run changes nothing. Null installation, area, line and instance
        /// arrays are skipped.
        /// </summary>
        private void SetDeviceIdFromEtsId(ProjectWrapper project)
        {
            if (project.Installation == null)
            {
                return;
            }
            foreach (ProjectInstallation installation in project.Installation)
            {
                if (installation.Topology != null && installation.Topology.Area != null)
                {
                    foreach (Topology_tArea area in installation.Topology.Area)
                    {
                        if (area.Line != null)
                        {
                            foreach (Topology_tAreaLine line in area.Line)
                            {
                                if (line.DeviceInstance != null)
                                {
                                    foreach (DeviceInstance_t deviceInstance in line.DeviceInstance)
                                    {
                                        if (!string.IsNullOrWhiteSpace(deviceInstance.EtsId))
                                        {
                                            deviceInstance.Id = deviceInstance.EtsId;
                                            deviceInstance.EtsId = null;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }
        #endregion //Export

		#region FillDevice
		/// <summary>
		/// Init has to run first so the manufacturer table handed to the helper is loaded.
		/// </summary>
		public LogicalDeviceNet FillDevice(IDirectories directories, ETSPluginNetInterface netInterface, string deviceGuid)
		{
			Init(directories);
			FillDeviceHelper helper = new FillDeviceHelper();
			ETSLocalization localization = new ETSLocalization(new Localization());
			return helper.FillDevice(localization, m_sPrjDir, deviceGuid, netInterface, m_manufacturerInfo);
		}
		#endregion //FillDevice

		#region Import
		/// <summary>
		/// Returns the folder of the chosen file for the next dialog, or an empty string after a
		/// shown error. Cancel and a missing or unreadable oblalor.ddsint are rethrown for the
		/// caller.
		/// </summary>
		public string Import(IDirectories directories, ETSPluginNetInterface netInterface, string defaultPath, int etsVersion)
        {
            // Init runs outside the try, so its exceptions reach the caller directly.
            Init(directories);
			try
			{
                ETSLocalization etsLoc = new ETSLocalization(new Localization());

                m_openFileDialog.DefaultExt = ".xml";
                m_openFileDialog.Filter = "OblaLor|*.xml";
                m_openFileDialog.InitialDirectory = defaultPath;
                // Clearing FileName keeps the dialog from preselecting the file picked last time.
                m_openFileDialog.FileName = "";

                DialogResult result = m_openFileDialog.ShowDialog();
                // Any result other than OK ends the import through OblaLorCancelledException,
                // which the catch below rethrows.
                if (result != DialogResult.OK)
                    throw new OblaLorCancelledException();

                // A failure while loading the chosen file is not converted, so it ends in the
                // message box and the empty-string return.
                ProjectWrapper pmnProject = new ProjectWrapper(etsLoc, netInterface, etsVersion, m_openFileDialog.FileName, m_manufacturerInfo);

                string sPathToOblaLorXml = Path.Combine(m_sPrjDir, "oblalor.ddsint");
                if (!File.Exists(sPathToOblaLorXml))
                {
                    throw new OblaLorXmlMissingOrCorruptException();
                }

                ProjectWrapper project = null;
                // Only InvalidOperationException from loading the reference copy is turned into
                // the missing-or-corrupt exception; other load errors go to the message box.
                try
                {
                    project = new ProjectWrapper(etsLoc, netInterface, etsVersion, sPathToOblaLorXml, m_manufacturerInfo);
                }
                catch (InvalidOperationException)
                {
                    throw new OblaLorXmlMissingOrCorruptException();
                }

                // Merge returns the devices taken from the chosen file. Their mappings are stored
                // first, and the same EtsMap is then handed to PopulateWeldavikTypes.
                List<DeviceWrapper> importedDevices = project.Merge(pmnProject);

                var etsMap = new EtsMap(netInterface, m_sPrjDir);
                etsMap.vStore(importedDevices);
                project.PopulateWeldavikTypes(etsMap);
                project.CheckAndSetDeviceIds();
				project.vSaveProject();

                return Path.GetDirectoryName(m_openFileDialog.FileName);
			}
			catch (Exception ex)
			{
				// A bare throw keeps the original stack trace; all other errors are shown and
				// followed by the empty-string return.
				if (ex is OblaLorXmlMissingOrCorruptException || ex is OblaLorCancelledException)
				{
                    throw;
				}
				MessageBox.Show(ex.ToString());
			}

            return string.Empty;
		}
		#endregion //Import

        /// <summary>
        /// Refreshes the project directory and manufacturer table on every public call. When no
        /// Manufactures.xml is found, an empty ManufacturerInfo is used. First() throws when the
        /// host reports no ini folder.
        /// </summary>
        private void Init(IDirectories directories)
	    {
            m_sPrjDir = directories.projectDirectory();
            m_sIniDir = directories.iniDirectories().First();
            string sPluginPath = directories.findFileLocation("Manufactures.xml", true, true, true);
            if (sPluginPath != null)
            {
                XmlHelper helper = new XmlHelper();
                Classification manufacturers =
                    helper.Deserialize<Classification>(sPluginPath, true);
                m_manufacturerInfo = new ManufacturerInfo(manufacturers);
            }
            else
            {
                m_manufacturerInfo = new ManufacturerInfo();
            }
	    }

	    #region Dispose

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only explicit disposal releases the dialog; the field is nulled so later calls return
		/// early.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing) return;

			if (m_openFileDialog == null) return;
			
			m_openFileDialog.Dispose();
			m_openFileDialog = null;
		}

		#endregion //Dispose

		/// <summary>
		/// Text longer than 80 characters is cut to 76 characters plus "...", giving 79; for
		/// example, 100 characters become 79. Null and shorter text pass through unchanged.
		/// </summary>
		private string Max80Chars(string sText)
		{
			if(sText != null && sText.Length > 80)
			{
				return sText.Substring(0, 76) + "...";
			}
			return sText;
		}
	}
}
