using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// The class <c> ComponentFolderViewModel</c> defines the structure and provides the
    /// routines to manage the navigation and display in a
    /// 'View' displaying the objects as a folders and items in a tree style directory structure.
    ///</summary>       
    public class ComponentFolderViewModel : ViewModelBase, ITreeViewItemView
    {
        #region "class fields"

           /// <summary>
        /// The component folder property item.                                      
        /// </summary>                     
        private ComponentFolder _item;
       
        /// <summary>
        /// The component folder parent item.            
        /// </summary>                     
        private ComponentFolderViewModel _parent;

        /// <summary>
        /// The component folder childs.                                  
        /// </summary>                     
        private ReadOnlyCollection<ITreeViewItemView> _children;

        #endregion

        #region "properties"

         /// <summary>
        /// A property containing the childs of the folder item.                 
        /// </summary>                   
        public ReadOnlyCollection<ITreeViewItemView> Children
        {
            get 
            {
                return this._children; 
            }
        }

        /// <summary>
        /// A boolean property determining if the item is expandedt according the tree item.                 
        /// </summary>                 
        public Boolean IsExpanded { get; set; }

        /// <summary>
        /// A boolean property determining if the item is selected according the tree item.                 
        /// </summary>                 
        public Boolean IsSelected { get; set; }

        /// <summary>
        /// A string property returning the display name of the folder item.                 
        /// </summary>                 
        public override string DisplayName
        {
            get
            {
                return this._item.DisplayName;
            }
        }

        #endregion

        #region "constructor and destructor"

        /// <summary>
        /// The constructor for a ComponentFolderViewModel instance.      
        /// </summary>
        /// <Param name="item ">
        /// a ComponentFolder instance as the model.              
        /// </Param>
        /// <returns>
        /// a ComponentFolderViewModel instance.      
        /// </returns>
        public ComponentFolderViewModel(ComponentFolder item)
            : this(item, null)
        {
        }

        /// <summary>
        /// The constructor for a ComponentFolderViewModel instance.      
        /// </summary>
        /// <Param name="item ">
        /// a ComponentFolder instance as the model.              
        /// </Param>
        /// <Param name="parent ">
        /// a ComponentFolderViewModel instance as the parent.              
        /// </Param>
        /// <returns>
        /// a ComponentFolderViewModel instance.      
        /// </returns>
        public ComponentFolderViewModel(ComponentFolder item, ComponentFolderViewModel parent)
        {           
            this._item = item;  // setting the model
            // Root folders get a null parent through the single-argument constructor.
            this._parent = parent; // initialize the parent

            // The whole subtree is built recursively at construction. The list is local, so the
            // read-only children are fixed from then on, and model changes made later are not
            // reflected.
            List<ITreeViewItemView> children = new List<ITreeViewItemView>();

            foreach (ComponentFolder childFolder in item.SubFolders)
            {
                // Each child receives this instance as its parent so it can link back up the tree.
                children.Add(new ComponentFolderViewModel(childFolder, this));
            }

           // Subfolders come before templates, each group in the order the model enumerates them.
           foreach (Component childTemplate in item.SubTemplates)
            {
                children.Add(new ComponentViewModel(childTemplate, this));
            }
           this._children = new ReadOnlyCollection<ITreeViewItemView>(children);
        }

        #endregion
    }
}
