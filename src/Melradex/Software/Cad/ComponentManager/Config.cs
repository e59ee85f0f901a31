using System;
using System.IO;
using System.Xml.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// The library settings, read from Config.xml beside the library's assembly.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// The library folder, created when missing. A relative path counts from the assembly's
        /// folder.
        /// </summary>
        public DirectoryInfo LibraryPath { get; private set; }

        public static Config Load()
        {
            // CodeBase, not Location: a host that shadow-copies the assembly leaves Config.xml behind.
            string folder = Path.GetDirectoryName(new Uri(typeof(Config).Assembly.CodeBase).LocalPath);
            XDocument document = XDocument.Load(Path.Combine(folder, "Config.xml"));
            // CreateDirectory makes the folder only where it is missing.
            return new Config { LibraryPath = Directory.CreateDirectory(Path.Combine(folder, (string)document.Root.Element("LibraryPath"))) };
        }
    }
}
