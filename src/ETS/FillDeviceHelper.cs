/*
 * Searches the saved reference project for a device by guid. It copies the device's address, order
 * number, manufacturer, group address, template data and containing building part into a
 * LogicalDeviceNet. The search walks installations, areas, lines and device instances to the first
 * id match, then searches that installation's building tree recursively through
 * GetContainingBuildingPart. Template devices also read a semicolon-separated type string through
 * EtsMap. Without the file an unfilled device comes back; any exception shows a message box and
 * returns null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ClrLib.Localization;
using weldavik.ets.bridge.net;
using ETS.Entities;

namespace ETS
{
	/// <summary>
	/// Reads one device back from oblalor.ddsint into a LogicalDeviceNet for the host.
	/// </summary>
	public class FillDeviceHelper
	{
		public LogicalDeviceNet FillDevice(ILocalizationWrapper localization, string projectDir, string deviceGuid, ETSPluginNetInterface netInterface, ManufacturerInfo manufacturerInfo)
		{
			LogicalDeviceNet logicalDevice = new LogicalDeviceNet();

            try
            {
                string sPathToOblaLorXml = Path.Combine(projectDir, "oblalor.ddsint");
                if (File.Exists(sPathToOblaLorXml))
                {
                    ProjectWrapper project = new ProjectWrapper(localization, netInterface, 0, sPathToOblaLorXml, manufacturerInfo);
                    // Upper-casing the guid here and each instance id below makes the match ignore
                    // case.
                    deviceGuid = deviceGuid.ToUpper();

                    DeviceInstance_t device = null;
                    BuildingPart_t buildingPart = null;

                    // The installation loop ends only when a building part is found. A device
                    // found in one installation stays set while later installations are checked
                    // for a building part that references it.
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
                                        if (deviceInstance.Id.ToUpper() == deviceGuid)
                                        {
                                            // The address reads area.line.device, for example
                                            // 1.2.15, or 1.2.- when the instance has no address
                                            // set.
                                            if (deviceInstance.AddressSpecified == true)
                                                logicalDevice.Address = topologyGroup.Address + "." + topologyGroupLine.Address + "." + deviceInstance.Address;
                                            else
                                                logicalDevice.Address = topologyGroup.Address + "." + topologyGroupLine.Address + ".-";

                                            logicalDevice.OrderNumber = deviceInstance.OrderNumber;
                                            logicalDevice.Description = deviceInstance.Description;
                                            logicalDevice.ManufacturerId = deviceInstance.ManufacturerID.ToString();
                                            logicalDevice.Manufacturer = manufacturerInfo.sGetNameFromId(deviceInstance.ManufacturerID);

                                            // Com objects are read in order and the last non-empty
                                            // reference wins; within one object, a Send reference
                                            // overrides its Receive ones.
                                            string sGroupRefId = null;
                                            if (deviceInstance.ComObjectInstances != null)
                                            {
                                                foreach (ComObjectInstance_t comObjectInstance in deviceInstance.ComObjectInstances)
                                                {
                                                    if (comObjectInstance.Connectors != null)
                                                    {
                                                        if (comObjectInstance.Connectors.Receive != null)
                                                        {
                                                            foreach (var connectorsReceive in comObjectInstance.Connectors.Receive)
                                                            {
                                                                if (!string.IsNullOrEmpty(connectorsReceive.GroupAddressRefId))
                                                                {
                                                                    sGroupRefId = connectorsReceive.GroupAddressRefId;
                                                                }
                                                            }
                                                        }
                                                        if (comObjectInstance.Connectors.Send != null && !string.IsNullOrEmpty(comObjectInstance.Connectors.Send.GroupAddressRefId))
                                                        {
                                                            sGroupRefId = comObjectInstance.Connectors.Send.GroupAddressRefId;
                                                        }
                                                    }
                                                }
                                            }

                                            if (sGroupRefId != null)
                                            {
                                                foreach (GroupAddresses_tGroupAddress groupAddress in installation.GroupAddresses)
                                                {
                                                    if (groupAddress.Id == sGroupRefId)
                                                    {
                                                        // Splits the number as main = address / 2048, rest =
                                                        // address - main * 2048, middle = rest / 256 and sub
                                                        // = rest - middle * 256. For example, 2305 gives
                                                        // main 1, rest 257, middle 1 and sub 1, which is
                                                        // "1/257" in two-step form and "1/1/1" in three-step
                                                        // form.
                                                        int iGroupAddress = Convert.ToInt32(groupAddress.Address);
                                                        int iMainGroup = iGroupAddress / 2048; // Hauptgruppe
                                                        int iSubGroup2Step = iGroupAddress - (iMainGroup * 2048);
                                                        int iMiddleGroup = iSubGroup2Step / 256; // Mittelgruppe
                                                        int iSubGroup = iSubGroup2Step - (iMiddleGroup * 256);  // Untergruppe
                                                        logicalDevice.GroupAddress2Step = iMainGroup.ToString() + "/" + iSubGroup2Step.ToString();
                                                        logicalDevice.GroupAddress3Step = iMainGroup.ToString() + "/" + iMiddleGroup.ToString() + "/" + iSubGroup.ToString();
                                                        logicalDevice.GroupName = groupAddress.Name;
                                                        break;
                                                    }
                                                }
                                            }
                                            
                                            device = deviceInstance;
                                            break;
                                        }
                                    }
                                }

                                if (device != null)
                                    break;
                            }

                            if (device != null)
                                break;
                        }

                        if (device != null)
                        {
                            buildingPart = GetContainingBuildingPart(installation.Buildings, deviceGuid);
                            if(buildingPart != null)
                            {
                                break;
                            }
                        }
                    }

                    if (device != null)
                    {
                        logicalDevice.Name = device.Name;
                        logicalDevice.Guid = device.Id;
						if(device.TemplateDevice != null)
						{
							EtsMap etsMap = new EtsMap(netInterface, projectDir);
							TemplateDevice_t templateDevice = project.TemplateDeviceMap[device.TemplateDevice.RefId];
                            if(templateDevice != null)
                            {
                                logicalDevice.TemplateName = templateDevice.Name;
                                logicalDevice.TemplateAppName = templateDevice.ApplicationName;

                                string sWeldavikType = etsMap.sGetWeldavikType(templateDevice.ProductRefId);
                                if (!string.IsNullOrEmpty(sWeldavikType))
                                {
                                    // The type string is split on ';' into main control, symbol
                                    // type and article; for example, "3;17;A100" gives 3, 17 and
                                    // "A100". Fewer than three parts or non-numeric first parts
                                    // throw, which ends in the message box and null.
                                    string[] weldavikTypeValues = sWeldavikType.Split(';');
                                    logicalDevice.MainCtrl = Convert.ToInt32(weldavikTypeValues[0]);
                                    logicalDevice.SymbolType = Convert.ToInt32(weldavikTypeValues[1]);
                                    logicalDevice.Article = weldavikTypeValues[2];
                                }
                            }
                        }
						else
						{
							// Without a template, the template names are emptied and MainCtrl,
							// SymbolType and Article stay as initialised.
							logicalDevice.TemplateName = "";
							logicalDevice.TemplateAppName = "";
						}
                        if(buildingPart != null)
                        {
                            logicalDevice.RoomName = buildingPart.Name;
                            logicalDevice.RoomNo = buildingPart.Number;
                            // The part may be a room, a distributor or any other level that holds
                            // the reference. Its guid form is rebuilt by dropping the
                            // three-character "PP-" prefix, so "PP-AB12" gives "{AB12}".
                            logicalDevice.RoomGuid = "{" + buildingPart.Id.Substring(3) + "}";
                        }
						else
                        {
                            logicalDevice.RoomName = "";
                            logicalDevice.RoomNo = "";
                            logicalDevice.RoomGuid = "";
                        }
                    }
                    else
                    {
                        // An unknown guid gives empty Name and Guid, which callers can test for.
                        logicalDevice.Name = "";
                        logicalDevice.Guid = "";
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }

			return logicalDevice;
		}

        /// <summary>
        /// Depth-first search: a part's own references are checked before its children, so a part
        /// referencing the device directly wins over anything below it. A match means the
        /// upper-cased RefId contains the brace-free guid; for example, "DI-AB12" contains "AB12".
        /// </summary>
        private BuildingPart_t GetContainingBuildingPart(BuildingPart_t[] buildingParts, string sDeviceGuid)
        {
            if (buildingParts == null)
                return null;

            foreach(BuildingPart_t buildingPart in buildingParts)
            {
                if(buildingPart.DeviceInstanceRef != null)
                {
					foreach(DeviceInstanceRef_t deviceInstanceRef in buildingPart.DeviceInstanceRef)
					{
						if(deviceInstanceRef.RefId.ToUpper().Contains(sDeviceGuid.Replace("{", "").Replace("}", "")))
						{
							return buildingPart;
						}
					}
				}
                if (buildingPart.BuildingPart != null)
                {
                    BuildingPart_t childBuildingPart = GetContainingBuildingPart(buildingPart.BuildingPart, sDeviceGuid);
                    if(childBuildingPart != null)
                    {
                        return childBuildingPart;
                    }
                }
            }
            return null;
        }
	}
}
