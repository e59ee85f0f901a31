/*
 * Event arguments that carry one payload object, fixed at construction.
 */
using System;

namespace Melradex.Software.Cad.ComponentManager.Ui
{
    public class EventArgs<T> : System.EventArgs
    {
        public T Object { get; private set; }

        public EventArgs(T obj)
        {
            Object = obj;
        }
    }

}
