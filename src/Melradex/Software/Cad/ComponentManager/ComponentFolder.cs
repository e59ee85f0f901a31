using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melradex.Software.Cad.ComponentManager
{
    /// <summary>
    /// A folder of the component library: its subfolders and the components of the definitions
    /// it holds.
    /// </summary>
    public class ComponentFolder
    {
        private readonly DirectoryInfo _directory;
        private readonly BaseUnits _units;

        public ComponentFolder(string path)
            : this(path, null)
        {
        }

        /// <summary>
        /// The components are made in these units; with none, in their definitions' own.
        /// </summary>
        public ComponentFolder(string path, BaseUnits units)
        {
            _directory = new DirectoryInfo(path);
            _units = units;
        }

        public string DisplayName
        {
            get { return _directory.Name; }
        }

        public List<ComponentFolder> SubFolders
        {
            get
            {
                return _directory.GetDirectories().OrderBy(directory => directory.Name)
                    .Select(directory => new ComponentFolder(directory.FullName, _units)).ToList();
            }
        }

        public List<Component> SubTemplates
        {
            get
            {
                return _directory.GetFiles("*.xml").OrderBy(file => file.Name)
                    .Select(file => new Component(new ComponentDefinition(file), _units)).ToList();
            }
        }
    }
}
