/*
 * Shows a new-definition window bound to a view model that wraps the given ComponentDefinition.
 * The view model's OK and cancel notifications, and closing the window, are forwarded to the
 * inherited handlers. OnDispose undoes this wiring and releases the window and view model.
 */
using System;
using System.Windows.Interop;

namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf
{
  /// <summary>
  /// Implements a simplified interface for creating a new ComponentDefinition
  /// </summary>
  public class CreateComponentDefinitionCommand : MelradexUserInterfaceCommand<ComponentDefinition>
  {
    #region data fields

    /// <summary>
    /// Created in the constructor and set as the window's DataContext, so the window and this
    /// command share one view model until disposal.
    /// </summary>
    protected ViewModel.ComponentDefinitionViewModel _viewModel;

    #endregion data fields

    #region constructor

    /// <summary>
    /// Constructor without help handler
    /// </summary>
    public CreateComponentDefinitionCommand(EventHandler<EventArgs<ComponentDefinition>> ok_handler, EventHandler cancel_handler, IntPtr ownerWindow, ComponentDefinition definition)
      : this(ok_handler, cancel_handler, null, ownerWindow, definition)
    {
    }

    /// <summary>
    /// Constructor with help handler
    /// </summary>
    public CreateComponentDefinitionCommand(EventHandler<EventArgs<ComponentDefinition>> ok_handler, EventHandler cancel_handler, EventHandler help_handler, IntPtr ownerWindow, ComponentDefinition definition)
      : base(ok_handler, cancel_handler, new View.NewComponentDefinitionWindow(), ownerWindow)
    {
      _viewModel = new ViewModel.ComponentDefinitionViewModel(definition);
      _viewModel.OkNotifyEvent += OkNotifyEventHandler;
      _viewModel.CancelNotifyEvent += CancelNotifyEventHandler;

      // Closing the window by any other route counts as a cancel; OnDispose removes this
      // subscription again.
      _window.Closed += CancelNotifyEventHandler;
      _window.DataContext = _viewModel;

      (_window as View.NewComponentDefinitionWindow).helpHandler = help_handler;
    }

    #endregion constructor

    protected override void OnDispose()
    {
      // Unsubscribe before Close so that closing the window during disposal does not also run the
      // cancel path.
      _window.Closed -= CancelNotifyEventHandler;
      _window.Close();
      _viewModel.Dispose();
    }
  }
}
