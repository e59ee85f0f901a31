/*
 * Base for commands that show a WPF window and report the outcome through caller-supplied OK and
 * cancel handlers. The constructor stores the handlers and the window and, given a native owner
 * handle, ties the window to it; Run or RunModal then shows the window. Dispose releases each
 * entry in resources and then calls the OnDispose hook, where subclasses clean up their own
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Melradex.Software.Cad.ComponentManager.Ui.Wpf.ViewModel;

namespace Melradex.Software.Cad.ComponentManager.Ui
{
    public abstract class MelradexUserInterfaceCommand<T> : IDisposable
    {
        #region Fields
        /// <summary>
        /// Starts empty; entries added by subclasses are disposed in list order before OnDispose
        /// runs.
        /// </summary>
        protected List<IDisposable> resources;
        protected EventHandler<EventArgs<T>> OkNotifyEventHandler = null;
        protected EventHandler CancelNotifyEventHandler = null;
        protected Window _window = null;
        #endregion

        #region Private & Protected Methods
        protected MelradexUserInterfaceCommand(EventHandler<EventArgs<T>> ok_handler, EventHandler cancel_handler, Window window)
            : this(ok_handler, cancel_handler, window, IntPtr.Zero)
        { }

        protected MelradexUserInterfaceCommand(EventHandler<EventArgs<T>> ok_handler, EventHandler cancel_handler, Window window, IntPtr ownerWindow)
        {
            this.OkNotifyEventHandler = ok_handler;
            this.CancelNotifyEventHandler = cancel_handler;
            resources = new List<IDisposable>();
            _window = window;

            // IntPtr.Zero, which the shorter overload passes, means no owner is set.
            if (ownerWindow != IntPtr.Zero)
            {
                System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(_window);
                helper.Owner = ownerWindow;
            }
        }

        public virtual void Run()
        {
            _window.Show();
        }

        public virtual void RunModal()
        {
            // Blocks until the window closes, unlike Run.
            _window.ShowDialog();
        }
        #endregion

        #region Public Methods
        public void Dispose()
        {
            foreach (IDisposable res in resources)
                res.Dispose();

            OnDispose();
        }

        protected virtual void OnDispose()
        { }
        #endregion
    }
}
