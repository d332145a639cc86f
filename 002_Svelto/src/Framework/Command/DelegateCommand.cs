/*
 * Wraps a parameterless delegate as an ICommand; a null delegate fails only when Execute runs.
 */
using UnityEngine;

namespace Framework.Command
{
    public class DelegateCommand : ICommand
    {
        public delegate void ToExecute();
        ToExecute _toExecute;

        public DelegateCommand(ToExecute lambda)
        {
            _toExecute = lambda;
        }

        public void Execute()
        {
            _toExecute();
        }
    }
}
