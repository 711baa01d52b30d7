using System;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// Event arguments that carry one value.
    /// </summary>
    public class ParamEventArgs<T> : EventArgs
    {
        public ParamEventArgs(T param)
        {
            Param = param;
        }

        public T Param { get; private set; }
    }
}
