using System.Collections.ObjectModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// An item of the library tree: a folder or a component.
    /// </summary>
    public interface ITreeViewItemView
    {
        ReadOnlyCollection<ITreeViewItemView> Children { get; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        string DisplayName { get; }
    }
}
