/*
 * Provides two-way property binding between two INotifyPropertyChanged objects, plus helpers that
 * read and write properties named by lambda expressions. Bind turns each side's PropertyChanged
 * event into an Rx stream and tags each event with the side that fired. It then re-reads both
 * values with GetValue and writes the one that differs to the other side with SetValue. The
 * reflection helpers take the name from GetMemberInfo and look it up on the runtime type, so each
 * lambda must end in a public property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Windows.Input;

namespace VeldaTix
{
    public static class Binder
    {
        /// <summary>
        /// Binds a view's field against the view model's field. Uses Expression Trees
        /// and Reative Extensions to observe a view's field and allow the view model field
        /// to update accordingly.
        /// </summary>
        /// <typeparam name="T">The type of the view</typeparam>
        /// <param name="pView">This is a View. Use this type when extending from a view</param>
        /// <param name="pSource">The view model</param>
        /// <param name="pSourceProp">The View model's property to be bound</param>
        /// <param name="pTargetProp">The Views's property to be bound</param>
        public static IDisposable Bind<TView, TSource, TTarget, TProperty>(
            this TView pView,
            TSource pSource,
            TTarget pTarget,
            Expression<Func<TSource, TProperty>> pSourceProp,
            Expression<Func<TTarget, TProperty>> pTargetProp,
            Expression<Action<TProperty>> pViewObserver = null,
            Expression<Action<TProperty>> pVMObserver = null)
            where TSource : INotifyPropertyChanged
            where TTarget : INotifyPropertyChanged
        {
            // Both streams attach to PropertyChanged only when the merged stream is subscribed
            // below, and disposing the returned IDisposable detaches both.
            var fSource = ObserveChange(pSource, pSourceProp);
            var fTarget = ObserveChange(pTarget, pTargetProp);
            // The emitted values are dropped and replaced by a side flag: false when the source
            // changed, true when the target changed.
            var fHasChange = fSource.Select(_ => false)
                                    .Merge(
                                        fTarget.Select(_ => true));
            var fSourceValue = fHasChange.Select(isVm =>
                {
                    TProperty lSource;
                    TProperty lTarget;
                    // Equal values mean there is nothing to copy, which also stops the echo when
                    // the write below raises the other side's PropertyChanged.
                    var fChanged = DetermineIfChanged(pSource, pTarget, pSourceProp, pTargetProp,
                                        out lSource, out lTarget);
                    if (fChanged)
                    {
                        // The changed side is copied: a target change (true) carries the target
                        // value. Example: the target becomes 5 while the source is 3, giving (5,
                        // true).
                        return isVm == true ? Tuple.Create(lTarget, isVm) : Tuple.Create(lSource, isVm);
                    }

                    return null;
                });

            return fSourceValue.Subscribe(tuple =>
                {
                    if (tuple != null)
                    {
                        // Continuing the example, the source is set to 5; if it then raises
                        // PropertyChanged, the next pass finds 5 equal to 5 and yields null, which
                        // is skipped.
                        if (tuple.Item2)
                        {
                            SetValue(pSource, pSourceProp, tuple.Item1);
                        }
                        else
                        {
                            SetValue(pTarget, pTargetProp, tuple.Item1);
                        }
                    }
                });
        }

        /// <summary>
        /// Writes through reflection on the runtime type; the property needs a public setter, and
        /// value must fit its type.
        /// </summary>
        public static void SetValue<TSource, TProperty>(
            TSource pSource,
            Expression<Func<TSource, TProperty>> pSourceProp,
            object value)
        {
            var fEntityType = pSource.GetType();
            var fName = pSourceProp.GetMemberInfo().Name;
            var fSourceProperty = fEntityType.GetProperty(fName);
            fSourceProperty.SetValue(pSource, value, null);
        }

        /// <summary>
        /// Uses Expression Trees to observe a view's field 
        /// </summary>
        /// <typeparam name="T">The type of the view</typeparam>
        /// <param name="pView">This is a View. Use this type when extending from a view</param>
        /// <param name="pSourceProp">The field to be observed</param>
        /// <returns>An observable of the corresponding property type</returns>
        public static IObservable<TProperty> ObserveChange<TSource, TProperty>(TSource pSource, Expression<Func<TSource, TProperty>> pSourceProp)
            where TSource : INotifyPropertyChanged
        {
            var fName = pSourceProp.GetMemberInfo().Name;
            return pSource.ObservePropertyChanges(pSourceProp);
        }

        /// <summary>
        /// Returns true when the default equality comparer finds the two values different, and
        /// hands both values back so Bind need not read them again.
        /// </summary>
        private static bool DetermineIfChanged<TSource, TTarget, TProperty>(
            TSource pSource,
            TTarget pTarget,
            Expression<Func<TSource, TProperty>> pSourceProp,
            Expression<Func<TTarget, TProperty>> pTargetProp,
            out TProperty pSourceValue,
            out TProperty pTargetValue)
        {
            pSourceValue = default(TProperty);
            pTargetValue = default(TProperty);

            pSourceValue = GetValue(pSource, pSourceProp);
            pTargetValue = GetValue(pTarget, pTargetProp);

            var fChanged = !EqualityComparer<TProperty>.Default.Equals(pSourceValue, pTargetValue);

            return fChanged;
        }

        /// <summary>
        /// If the member is a field or the name is missing, GetProperty yields null and the read
        /// throws.
        /// </summary>
        public static TProperty GetValue<TSource, TProperty>(TSource pSource, Expression<Func<TSource, TProperty>> pSourceProp)
        {
            var fEntityType = pSource.GetType();
            var fName = pSourceProp.GetMemberInfo().Name;
            var fSourceProperty = fEntityType.GetProperty(fName);
            return (TProperty)fSourceProperty.GetValue(pSource, null);
        }

        /// <summary>
        /// The handler is attached on subscription and removed on disposal, and the compiled lambda
        /// reads the current value on each matching event.
        /// </summary>
        public static IObservable<TProperty> ObservePropertyChanges<T, TProperty>(this T notifyPropertyChanged, Expression<Func<T, TProperty>> property)
            where T : INotifyPropertyChanged
        {
            var name = property.GetMemberInfo().Name;
            var func = property.Compile();

            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                    h => notifyPropertyChanged.PropertyChanged += h, h => notifyPropertyChanged.PropertyChanged -= h)
                .Where(x => x.EventArgs.PropertyName == name)
                .Select(x => func(notifyPropertyChanged));
        }

        public static IDisposable BindCommand<TView, TTarget, TProperty>(
            this TView pView,
            TTarget pTarget,
            Expression<Func<TView, TProperty>> pSourceProp,
            Expression<Func<TTarget, ICommand>> pTargetProp)
        {
            var fValue = GetValue(pView, pSourceProp);
            var fMethod = pTargetProp.Compile();
            var fCommand = fMethod(pTarget);
            // Needs ReactorApplication.Application set and IBindCommand registered; with
            // TypeInjector each call builds a new instance.
            var fBindCommand = ReactorApplication.Application.Resolve<IBindCommand>(typeof(IBindCommand));
            return fBindCommand.BindCommand(fCommand, fValue, Observable.Empty<object>());
        }

        /// <summary>
        /// Unwraps one conversion node, as in x =&gt; (object)x.Count; any other body shape fails
        /// the cast. For x =&gt; x.Address.City only City is returned, and callers then look it up
        /// on the source type itself.
        /// </summary>
        public static MemberInfo GetMemberInfo(this Expression expression)
        {
            var lambda = (LambdaExpression)expression;
            MemberExpression memberExpression;
            if (lambda.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambda.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else memberExpression = (MemberExpression)lambda.Body;
            return memberExpression.Member;
        }
    }
}
