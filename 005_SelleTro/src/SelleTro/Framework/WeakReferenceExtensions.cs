/*
 * Extends WeakReference<T> with GetTarget, which returns the live target, or null once that target
 * has been collected.
 */
using System;

namespace SelleTro.Framework
{
    public static class WeakReferenceExtensions
    {
        public static T GetTarget<T>(this WeakReference<T> pThis) where T : class
        {
            T pTarget = (T)null;
            pThis.TryGetTarget(out pTarget);
            return pTarget;
        }
    }
}
