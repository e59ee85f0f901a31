/*
 * Presents a component library folder as a one-item tree for WPF binding and tracks which
 * component the user has picked. The constructor wraps the folder in a view model and walks the
 * tree once, hooking each component view model's selection change. When a component becomes
 * selected, the ok and cancel handlers stored in the public fields are attached to it and to its
 * definition. On deselection they are detached again. The selection properties are computed on
 * demand by searching the tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    public class ComponentTreeViewModel : ViewModelBase
    {
        #region Fields
        private ComponentFolderViewModel _root;
        private ReadOnlyCollection<ITreeViewItemView> _children;

        /// <summary>
        /// The owner assigns these after construction. Each selection change attaches or detaches
        /// whatever value the field holds at that moment, so replacing one while a component is
        /// selected leaves the earlier delegate attached.
        /// </summary>
        public EventHandler<EventArgs<Component>> OkNotifyComponentEventHandler;
        public EventHandler<EventArgs<ComponentDefinition>> OkNotifyComponentDefinitionEventHandler;
        public EventHandler CancelNotifyEventHandler;
        #endregion // Fields

        #region Properties
        /// <summary>
        /// Returns a read-only list of items in the tree.
        /// </summary>
        public ReadOnlyCollection<ITreeViewItemView> Children
        {
            get
            {
                return _children;
            }
        }


        /// <summary>
        /// Null when no component is selected, including when only a folder is selected.
        /// </summary>
        public ComponentViewModel SelectedComponent
        {
            get { return GetSelectedItem(); }
        }

        public ComponentDefinitionViewModel SelectedComponentDefinition
        {
            get {
                var selected = GetSelectedItem();
                return selected != null ? selected.Definition : null;
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so bound controls keep their layout space while no
        /// component is selected.
        /// </summary>
        public Visibility ComponentVisible
        {
            get {
                return SelectedComponent != null ? Visibility.Visible : Visibility.Hidden;
            }
        }
        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Initialise a new instance of the ComponentTreeViewModel class.
        /// </summary>
        public ComponentTreeViewModel()
            :this(new ComponentFolder(Config.Load ().LibraryPath.FullName), new BaseUnits ("mm", "°"))
        {
        }

        public ComponentTreeViewModel(BaseUnits units)
            : this(new ComponentFolder(Config.Load().LibraryPath.FullName, units), units)
        {
        }

        public ComponentTreeViewModel(ComponentFolder root)
            :this(root, new BaseUnits ("mm", "°"))
        {
        }

        public ComponentTreeViewModel(ComponentFolder root, BaseUnits units)
        {

            // The tree exposes a single top-level node, the library root, shown expanded.
            _root = new ComponentFolderViewModel(root);
            _root.IsExpanded = true;
            _children = new ReadOnlyCollection<ITreeViewItemView>(
                new ITreeViewItemView[] { _root });


            // Only component view models present in the tree at this point are hooked, since the
            // walk runs once here.
            foreach (ComponentViewModel cv in GetAllComponentViewModels())
            {
                cv.OnSelectedEvent += component_OnSelected;
                cv.OnSelectionChangedEvent += component_OnSelectionChanged;
            }
        }
        #endregion // Constructors

        #region Private Methods

        private void component_OnSelectionChanged(object sender, EventArgs e)
        {
            ComponentViewModel cv = sender as ComponentViewModel;

            if (cv != null)
            {
                // On selection, the component is set to create and its definition to edit, and
                // each forwards ok and cancel to the stored handlers. Deselection reverses exactly
                // those subscriptions and resets both modes to Undefined.
                if (cv.IsSelected == true)
                {
                    cv.OkNotifyEvent += OkNotifyComponentEventHandler;
                    cv.CancelNotifyEvent += CancelNotifyEventHandler;
                    cv.HandleMode = HandleMode.Create;

                    cv.Definition.OkNotifyEvent += OkNotifyComponentDefinitionEventHandler;
                    cv.Definition.CancelNotifyEvent += CancelNotifyEventHandler;
                    cv.Definition.HandleMode = HandleMode.Edit;

                }
                else
                {
                    cv.OkNotifyEvent -= OkNotifyComponentEventHandler;
                    cv.CancelNotifyEvent -= CancelNotifyEventHandler;
                    cv.HandleMode = HandleMode.Undefined;

                    cv.Definition.OkNotifyEvent -= OkNotifyComponentDefinitionEventHandler;
                    cv.Definition.CancelNotifyEvent -= CancelNotifyEventHandler;
                    cv.Definition.HandleMode = HandleMode.Undefined;
                }

                // The three selection properties have no setters, so bindings re-read them only
                // when told here.
                OnPropertyChanged("SelectedComponent");
                OnPropertyChanged("SelectedComponentDefinition");
                OnPropertyChanged("ComponentVisible");
            }

        }

        private void component_OnSelected(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Depth-first search with an explicit stack. A selected folder does not stop the search,
        /// and its children are still visited. Children are pushed in order and popped in reverse,
        /// so if two sibling components were selected, the later one is found first.
        /// </summary>
        ComponentViewModel GetSelectedItem()
        {

            Stack<ITreeViewItemView> stack = new Stack<ITreeViewItemView>();
            stack.Push(_root);

            while (stack.Count > 0)
            {
                ITreeViewItemView view = stack.Pop();

                if (view.IsSelected == true)
                {
                    if (view is ComponentViewModel)
                        return view as ComponentViewModel;
                }

                foreach (ITreeViewItemView child in view.Children)
                    stack.Push(child);
            }
            return null;
        }

        /// <summary>
        /// Uses the same stack walk, collecting every component view model at any depth. Folders
        /// are traversed but not collected.
        /// </summary>
        List<ComponentViewModel> GetAllComponentViewModels()
        {
            List<ComponentViewModel> allComponentViewModels = new List<ComponentViewModel>();
            Stack<ITreeViewItemView> stack = new Stack<ITreeViewItemView>();
            stack.Push(_root);

            while (stack.Count > 0)
            {
                ITreeViewItemView view = stack.Pop();
                if (view is ComponentViewModel)
                    allComponentViewModels.Add(view as ComponentViewModel);
                foreach (ITreeViewItemView child in view.Children)
                    stack.Push(child);
            }
            return allComponentViewModels;
        }
        #endregion
    }
}
