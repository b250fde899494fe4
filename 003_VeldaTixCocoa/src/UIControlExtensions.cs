/*
 * Turns an AppKit control's Activated event into an observable that emits the control itself on
 * each activation, attaching the handler only while subscribed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using AppKit;
using VeldaTix;

namespace VeldaTix.Cocoa
{
    public static class UIControlExtensions
    {
        public static IObservable<T> ObserveButtonTap<T>(this T commandTarget) where T : NSControl
        {
            return Observable.FromEventPattern(h => commandTarget.Activated += h, h => commandTarget.Activated -= h)
            .Select(_ => commandTarget);
        }
    }
}
