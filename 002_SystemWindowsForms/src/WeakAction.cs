using System.Reflection;

namespace System.Windows.Forms
{
    /// <summary>
    /// An Action that holds its target weakly, so a callback kept by a form does not keep the
    /// target alive. A static method has no target and stays alive.
    /// </summary>
    public class WeakAction<T>
    {
        private readonly WeakReference target;
        private readonly MethodInfo method;
        private readonly Action<T> staticAction;

        public WeakAction(Action<T> action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (action.Target == null)
            {
                staticAction = action;
                return;
            }
            target = new WeakReference(action.Target);
            method = action.Method;
        }

        /// <summary>
        /// 目标是否还存在
        /// </summary>
        public bool IsAlive
        {
            get { return staticAction != null || target.IsAlive; }
        }

        /// <summary>
        /// Runs the action if its target is still alive, otherwise does nothing.
        /// </summary>
        public void Execute(T parameter)
        {
            if (staticAction != null)
            {
                staticAction(parameter);
                return;
            }
            var obj = target.Target;
            if (obj != null)
                method.Invoke(obj, new object[] { parameter });
        }
    }
}
