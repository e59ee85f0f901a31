/*
 * Wraps the edit-component dialog as a command. It builds an EditComponentWindow bound to a
 * ComponentViewModel in edit mode over the given component, and routes the view model's OK and
 * cancel notifications to the handlers inherited from MelradexUserInterfaceCommand. Closing the
 * window by any means also counts as cancel.
 */
using System;

using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    public class EditComponentCommand : MelradexUserInterfaceCommand<Component>
    {
        ComponentViewModel _viewModel;

        /// <summary>
        /// Passes null for the help handler, so F1 in the window does nothing.
        /// </summary>
        public EditComponentCommand(EventHandler<EventArgs<Component>> ok_handler, EventHandler cancel_handler,
            IntPtr ownerWindow, Component component)
            : this(ok_handler, cancel_handler, null, ownerWindow, component)
        {
        }

        public EditComponentCommand(EventHandler<EventArgs<Component>> ok_handler, EventHandler cancel_handler,
            EventHandler help_handler,
            IntPtr ownerWindow, Component component)
            : base(ok_handler, cancel_handler, new EditComponentWindow(), ownerWindow)
        {
            _viewModel = new ComponentViewModel(component);
            _viewModel.HandleMode = HandleMode.Edit;

            _viewModel.OkNotifyEvent += OkNotifyEventHandler;
            _viewModel.CancelNotifyEvent += CancelNotifyEventHandler;

            _window.Closed += CancelNotifyEventHandler;
            _window.DataContext = _viewModel;

            (_window as EditComponentWindow).helpHandler = help_handler;
        }

        override
        protected void OnDispose()
        {
            // The handler is detached first so that the Close below does not report a cancel.
            _window.Closed -= CancelNotifyEventHandler;
            _window.Close();
            _viewModel.Dispose();
        }
    }
}
