using System;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    /// <summary>
    /// Shows the library tree; the chosen definition is removed from the library and handed to the
    /// OK handler.
    /// </summary>
    public class RemoveComponentDefinitionCommand : MelradexUserInterfaceCommand<ComponentDefinition>
    {
        private ComponentTreeViewModel _viewModel;

        public RemoveComponentDefinitionCommand(
            EventHandler<EventArgs<ComponentDefinition>> ok_handler,
            EventHandler cancel_handler,
            IntPtr ownerWindow
            ) : this(ok_handler, cancel_handler, null, ownerWindow)
        {
        }

        public RemoveComponentDefinitionCommand(
            EventHandler<EventArgs<ComponentDefinition>> ok_handler,
            EventHandler cancel_handler,
            EventHandler help_handler,
            IntPtr ownerWindow)
            : base(ok_handler, cancel_handler, new RemoveComponentDefinitionWindow(), ownerWindow)
        {
            // The definition view model reports a removal through its OK event, so only the
            // definition OK handler is wired.
            _viewModel = new ComponentTreeViewModel();
            _viewModel.OkNotifyComponentDefinitionEventHandler = OkNotifyEventHandler;
            _viewModel.CancelNotifyEventHandler = CancelNotifyEventHandler;

            // Closing with the window's X is reported to the host as cancel.
            _window.Closed += CancelNotifyEventHandler;
            _window.DataContext = _viewModel;
            ((RemoveComponentDefinitionWindow)_window).helpHandler = help_handler;
        }

        protected override void OnDispose()
        {
            // The cancel handler is removed before Close, so disposing the command does not also
            // report a cancel.
            _window.Closed -= CancelNotifyEventHandler;
            _window.Close();
            _viewModel.Dispose();
        }
    }
}
