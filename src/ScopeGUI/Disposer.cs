/*
 * Wraps a callback in a Component, hidden from the designer toolbox, so that disposing the
 * component runs the base disposal first and then passes the disposing flag to the callback.
 */
namespace ScopeGUI
{
    using System;
    using System.ComponentModel;

    [ToolboxItem(false)]
    public class Disposer : Component
    {
        private readonly Action<bool> dispose_;

        public Disposer(Action<bool> disposeCallback)
        {
            this.dispose_ = disposeCallback;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.dispose_.Invoke(disposing);
        }
    }
}
