/*
 * Builds the dialog command for inserting a component. The new-component window gets a tree view
 * model built with the given units, and that model's component ok and cancel notifications go to
 * the base command's handlers. Only the component ok field is assigned here; the definition ok
 * field is left unset.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.View;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;
using Melradex.Software.Shared.Tools.Localisation.Properties;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
    public class InsertComponentCommand : MelradexUserInterfaceCommand<Component>
    {
        private ComponentTreeViewModel _viewModel;

        public InsertComponentCommand(
            EventHandler<EventArgs<Component>> ok_handler,
            EventHandler cancel_handler,
            EventHandler help_handler,
            IntPtr ownerWindow,
            BaseUnits units)
            : base(ok_handler, cancel_handler, new NewComponentWindow(), ownerWindow)
        {
            _viewModel = new ComponentTreeViewModel(units);
            _viewModel.OkNotifyComponentEventHandler = OkNotifyEventHandler;
            _viewModel.CancelNotifyEventHandler = CancelNotifyEventHandler;

            _window.Closed += CancelNotifyEventHandler;     // Behandlung Kreuz des Fensters
            _window.DataContext = _viewModel;
            ((NewComponentWindow)_window).helpHandler = help_handler;
        }

        protected override void OnDispose()
        {

            // Entferne den Handler beim X des Fensters
            _window.Closed -= CancelNotifyEventHandler;

            // Because the Closed handler was removed just above, this programmatic close is not
            // reported as a user cancel.
            _window.Close();
            _viewModel.Dispose();
        }

    }
}
