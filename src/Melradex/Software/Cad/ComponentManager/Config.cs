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
            string folder = Path.GetDirectoryName(typeof(Config).Assembly.Location);
            XDocument document = XDocument.Load(Path.Combine(folder, "Config.xml"));
            DirectoryInfo libraryPath = new DirectoryInfo(Path.Combine(folder, (string)document.Root.Element("LibraryPath")));
            if (!libraryPath.Exists)
            {
                libraryPath.Create();
            }
            return new Config { LibraryPath = libraryPath };
        }
    }
}
