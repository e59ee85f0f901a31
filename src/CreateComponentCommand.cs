/*
 * Opens a NewComponentWindow whose data context is a new ComponentTreeViewModel, and routes the
 * view model's OK and cancel notifications, plus the window's Closed event, to the caller's
 * handlers; a help handler, when given, goes to the window. OnDispose detaches the Closed hook,
 * closes the window and disposes the view model.
 */
using System;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    public class CreateComponentCommand : MelradexUserInterfaceCommand<Component>
    {
        ComponentTreeViewModel _viewModel;

        public CreateComponentCommand(EventHandler<EventArgs<Component>> ok_handler, EventHandler cancel_handler, IntPtr ownerWindow)
            : this(ok_handler, cancel_handler, null, ownerWindow) { }

        public CreateComponentCommand(EventHandler<EventArgs<Component>> ok_handler, EventHandler cancel_handler, EventHandler help_handler, IntPtr ownerWindow) :
            base(ok_handler, cancel_handler, new NewComponentWindow(), ownerWindow)
        {
            _viewModel = new ComponentTreeViewModel();
            // Copies the delegates held at construction time; assigning new delegates to the base
            // fields later would not reach the view model.
            _viewModel.OkNotifyComponentEventHandler = OkNotifyEventHandler;
            _viewModel.CancelNotifyEventHandler = CancelNotifyEventHandler;

            _window.Closed += CancelNotifyEventHandler;
            _window.DataContext = _viewModel;

            (_window as NewComponentWindow).helpHandler = help_handler;
        }

        protected override void OnDispose()
        {
            // Detached first so that closing the window here does not report a cancel to the
            // caller.
            _window.Closed -= CancelNotifyEventHandler;
            _window.Close();
            _viewModel.Dispose();
        }
    }
}
