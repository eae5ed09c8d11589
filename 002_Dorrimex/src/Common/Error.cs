/*
 * Runs an action and keeps an exception from leaving it: the exception goes to onError, or to
 * the log when no handler is given.
 */
using System;
using UnityEngine;

namespace Dorrimex.Common
{
    public static class Error
    {
        public static void Run(Action action, Action<Exception> onError)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (onError != null)
                {
                    onError(e);
                }
                else
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
