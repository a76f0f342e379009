/*
 * Keeps a per-project XML file, etsmap.ddsint in the project folder, that maps each product
 * reference id to a type string. The constructor loads that file, or builds an empty
 * ETSMap/Mappings skeleton in memory when it is missing. vStore changes that in-memory document
 * and writes it back. sGetWeldavikType and GetWeldavikTypeList reread the file from disk on each
 * call, so they see only what the last save wrote.
 */
using System.Collections.Generic;
using System.Xml;
using ClrLib;
using weldavik.ets.bridge.net;
using ETS.Entities;

namespace ETS
{
	public class EtsMap
	{
		private ETSPluginNetInterface m_netInterface;
		private string m_sPrjDir;
		private XmlDocument m_etsMapXml;
		private string m_sEtsMapXmlPath;

		public EtsMap(ETSPluginNetInterface pluginNetInterface, string projectDir)
		{
			m_netInterface = pluginNetInterface;
			m_sPrjDir = projectDir;

			m_etsMapXml = new XmlDocument();
			m_sEtsMapXmlPath = System.IO.Path.Combine(m_sPrjDir, "etsmap.ddsint");
			if (System.IO.File.Exists(m_sEtsMapXmlPath))
			{
				m_etsMapXml.Load(m_sEtsMapXmlPath);
			}
			else
			{
				m_etsMapXml.AppendChild(m_etsMapXml.CreateElement("ETSMap"));
				m_etsMapXml["ETSMap"].AppendChild(m_etsMapXml.CreateElement("Mappings"));
			}
		}

		public void vStore(List<DeviceWrapper> devices)
		{
			foreach (DeviceWrapper device in devices)
			{
				// An empty type is asked from the host by device id; without an interface the
				// value stays as the device gave it.
				string weldavikType = device.sWeldavikType;
				if(string.IsNullOrEmpty(weldavikType))
				{
					if(m_netInterface != null)
						weldavikType = m_netInterface.GetWeldavikType(device.sDeviceId);
				}

				XmlNode mapping = null;
				// Linear search by product ref id; the first matching mapping is the one updated.
				foreach (XmlNode xmlMapping in m_etsMapXml["ETSMap"]["Mappings"])
				{
					if (xmlMapping["ProductRefId"] != null && xmlMapping["ProductRefId"].InnerText == device.sProductRefId)
					{
						mapping = xmlMapping;
						break;
					}
				}

				// An unknown product gets a new Mapping with WeldavikType and ProductRefId
				// children. A known one has its type overwritten, so when several devices share a
				// product, the last one in the list decides the stored type.
				if (mapping == null)
				{
					mapping = m_etsMapXml.CreateElement("Mapping");
					mapping.AppendChild(m_etsMapXml.CreateElement("WeldavikType"));
					mapping.AppendChild(m_etsMapXml.CreateElement("ProductRefId"));
					mapping["ProductRefId"].AppendChild(m_etsMapXml.CreateTextNode(device.sProductRefId));
					mapping["WeldavikType"].AppendChild(m_etsMapXml.CreateTextNode(weldavikType.ToString()));
					m_etsMapXml["ETSMap"]["Mappings"].AppendChild(mapping);
				}
				else
				{
					mapping["WeldavikType"].InnerText = weldavikType.ToString();
				}
			}
			// One save after all devices, so an exception inside the loop leaves the file on disk
			// as it was.
			m_etsMapXml.Save(m_sEtsMapXmlPath);
		}

		/// <summary>
		/// Returns the type of the first mapping with a matching ProductRefId, or an empty string
		/// when the file or a match is missing.
		/// </summary>
		public string sGetWeldavikType(string sProductRefId)
		{
			XmlDocument doc = new XmlDocument();
			string sXmlPath = System.IO.Path.Combine(m_sPrjDir, "etsmap.ddsint");
			if (System.IO.File.Exists(sXmlPath))
			{
				doc.Load(sXmlPath);
				foreach (XmlNode mapping in doc["ETSMap"]["Mappings"])
				{
					if (mapping["ProductRefId"] != null && mapping["ProductRefId"].InnerText == sProductRefId)
					{
						return mapping["WeldavikType"].InnerText;
					}
				}
			}
			return "";
		}
		
		/// <summary>
		/// One entry per mapping in file order, duplicates kept; a mapping without a WeldavikType
		/// element throws here.
		/// </summary>
		public List<string> GetWeldavikTypeList()
		{
			XmlDocument doc = new XmlDocument();

			List<string> weldavikTypeList = new List<string>();
			
			string sXmlPath = System.IO.Path.Combine(m_sPrjDir, "etsmap.ddsint");
			if (System.IO.File.Exists(sXmlPath))
			{
				doc.Load(sXmlPath);
				foreach (XmlNode mapping in doc["ETSMap"]["Mappings"])
				{
					weldavikTypeList.Add(mapping["WeldavikType"].InnerText);
				}
			}
			return weldavikTypeList;
		}
	}
}
