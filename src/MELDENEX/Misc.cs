/*
 * ExecuteOnDispose runs a stored action when disposed, so a using block can attach work to its
 * exit. ProfileSample ignores its name and returns one whose action does nothing.
 */
using System;
using UnityEngine;

namespace MELDENEX
{
    public struct ExecuteOnDispose : IDisposable
    {
        private readonly Action m_action;

        public ExecuteOnDispose(Action action)
        {
            m_action = action;
        }

        public void Dispose()
        {
            m_action();
        }
    }

    public static class Helpers
    {
        public static IDisposable ProfileSample(string name)
        {
            return new ExecuteOnDispose(() => { });
        }
    }
}
