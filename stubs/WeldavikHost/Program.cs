// Stand-in for the CAD host: starts the ETS plug-in's export, import, fill and placement from the command line.
using System;
using System.IO;
using System.Windows.Forms;
using ETS;
using ETS.Exceptions;
using weldavik.ets.bridge.net;

namespace WeldavikHost
{
    public static class Program
    {
        private const string m_sUsage = "usage: WeldavikHost export MODEL PROJECTDIR EXPORTFILE [ETSVERSION]\n"
            + "       WeldavikHost import MODEL PROJECTDIR [FOLDER] [ETSVERSION]\n"
            + "       WeldavikHost fill MODEL PROJECTDIR DEVICEGUID\n"
            + "       WeldavikHost place MODEL PROJECTDIR [STOREYGUID] [TAB]";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine(m_sUsage);
                return 2;
            }
            Model model = Model.Load(args[1]);
            string sProjectDir = Path.GetFullPath(args[2]);
            Directory.CreateDirectory(sProjectDir);
            Host host = new Host(model, sProjectDir);
            switch (args[0])
            {
                case "export":
                    new EtsModule().Export(host, host, Path.GetFullPath(args[3]), host.Devices(), model.Building, model.BuildingNr, model.BuildingName, args.Length > 4 ? int.Parse(args[4]) : 4);
                    return 0;
                case "import":
                    return iImport(host, args.Length > 3 ? args[3] : sProjectDir, args.Length > 4 ? int.Parse(args[4]) : 4);
                case "fill":
                    LogicalDeviceNet device = new EtsModule().FillDevice(host, host, args[3]);
                    foreach (var property in typeof(LogicalDeviceNet).GetProperties())
                        Console.WriteLine(property.Name + "=" + property.GetValue(device));
                    return 0;
                case "place":
                    File.WriteAllLines(Path.Combine(sProjectDir, "WeldavikMain.ini"), new[] { "[Paths]", "Project=" + sProjectDir, "User=" + sProjectDir, "System=" + Host.sPluginDir });
                    Application.Run(host.CreateWindow(args.Length > 3 ? args[3] : model.Storeys[0].Guid, args.Length > 4 ? int.Parse(args[4]) : 0));
                    return 0;
                default:
                    Console.Error.WriteLine(m_sUsage);
                    return 2;
            }
        }

        private static int iImport(Host host, string sFolder, int iEtsVersion)
        {
            try
            {
                Console.WriteLine("Imported from " + new EtsModule().Import(host, host, sFolder, iEtsVersion));
                return 0;
            }
            catch (OblaLorCancelledException)
            {
                Console.WriteLine("Import cancelled");
            }
            catch (OblaLorXmlMissingOrCorruptException)
            {
                Console.WriteLine("oblalor.ddsint is missing or corrupt: export first");
            }
            return 1;
        }
    }
}
