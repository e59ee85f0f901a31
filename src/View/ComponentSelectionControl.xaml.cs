using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.View
{
    /// <summary>
    /// The library tree: the DataContext's Children, each item with its icon and name. Selecting
    /// or expanding an item writes through to its view model.
    /// </summary>
    public partial class ComponentSelectionControl : UserControl
    {
        private readonly List<MediaElement> _activeMediaElements = new List<MediaElement>();

        public ComponentSelectionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The icons shown at this moment, so that a window can close one before its file is
        /// overwritten.
        /// </summary>
        public IEnumerable<MediaElement> ActiveMediaElements
        {
            get { return _activeMediaElements.ToArray(); }
        }

        private void MediaElement_Loaded(object sender, RoutedEventArgs e)
        {
            _activeMediaElements.Add((MediaElement)sender);
        }

        private void MediaElement_Unloaded(object sender, RoutedEventArgs e)
        {
            _activeMediaElements.Remove((MediaElement)sender);
        }
    }
}
