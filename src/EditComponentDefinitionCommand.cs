/*
 * Builds the dialog command for editing a component definition. It creates the edit window and a
 * component tree view model loaded from the configured library, and routes the model's definition
 * ok and cancel notifications to the base command's handlers. Closing the window from its frame
 * counts as a cancel. Disposal detaches that close handler before closing the window, then
 * disposes the view model.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    public class EditComponentDefinitionCommand : MelradexUserInterfaceCommand<ComponentDefinition>
    {
        private ComponentTreeViewModel _viewModel;

        /// <summary>
        /// Chains to the full constructor with a null help handler.
        /// </summary>
        public EditComponentDefinitionCommand(
            EventHandler<EventArgs<ComponentDefinition>> ok_handler,
            EventHandler cancel_handler,
            IntPtr ownerWindow
            ) : this(ok_handler, cancel_handler, null, ownerWindow)
        {
      
        }

        public EditComponentDefinitionCommand(
            EventHandler<EventArgs<ComponentDefinition>> ok_handler,
            EventHandler cancel_handler,
            EventHandler help_handler,
            IntPtr ownerWindow)
            : base(ok_handler, cancel_handler, new EditComponentDefinitionWindow(), ownerWindow)
        {

            _viewModel = new ComponentTreeViewModel();
            _viewModel.OkNotifyComponentDefinitionEventHandler = OkNotifyEventHandler;
            _viewModel.CancelNotifyEventHandler = CancelNotifyEventHandler;

            _window.Closed += CancelNotifyEventHandler;
            _window.DataContext = _viewModel;
            ((EditComponentDefinitionWindow)_window).helpHandler = help_handler;
        }

        protected override void OnDispose()
        {
       
            _window.Closed -= CancelNotifyEventHandler;
            _window.Close();
            _viewModel.Dispose();
        }
    }
}
