using System;
using System.ComponentModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel
{
    /// <summary>
    /// Base of the view models: change notification for the views, and Dispose for the commands
    /// that own a view model.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string DisplayName { get; protected set; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The view models hold nothing to release; one that does overrides this.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
