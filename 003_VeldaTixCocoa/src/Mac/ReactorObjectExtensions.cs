using System;

namespace VeldaTix.Cocoa.Mac
{
    public static class ReactorObjectExtensions
    {
        /// <summary>
        /// This method is used to replace the main property set routine of most reactor objects
        /// </summary>
        /// <typeparam name="TObj">The reactor object containing the property</typeparam>
        /// <typeparam name="TRet">The return type for the working field</typeparam>
        /// <param name="pThis">Must be a Reactor object</param>
        /// <param name="property">if a property it is passed directly to the main RaiseAndSetIfChanged function</param>
        /// <param name="backingField">the working field that is being edited</param>
        /// <param name="newValue">the new value to be set</param>
        public static void RaiseAndSetIfChanged<TObj, TRet>( this TObj pThis, System.Linq.Expressions.Expression<Func<TObj, TRet>> property, ref TRet backingField, TRet newValue)
            where TObj : ReactorNSObject
        {
            // Only a plain member access such as x => x.Name yields a name; a conversion or method
            // call gives no MemberExpression.
            System.Linq.Expressions.MemberExpression lMember = property != null ? property.Body as System.Linq.Expressions.MemberExpression : null;
            // When no member name is found, the event reports the literal "RaiseAndSetIfChanged"
            // instead of a property name.
            RaiseAndSetIfChanged<TObj, TRet>(pThis, ref backingField, newValue, lMember != null ? lMember.Member.Name : "RaiseAndSetIfChanged");
        }

        /// <summary>
        /// This function is equivalent to the RaiseAndSetIfChanged function of ReactiveUI, for an NSObject
        /// </summary>
        /// <typeparam name="TObj">The reactor object containing the property</typeparam>
        /// <typeparam name="TRet">Return type for the backing field</typeparam>
        /// <param name="pThis">Must be a Reactor object</param>
        /// <param name="backingField">the current value of the field or property </param>
        /// <param name="newValue">the new value to be set, the property will only be set if the values are different</param>
        /// <param name="pPropertyName">this is automatically populated when the function is called</param>
        public static void RaiseAndSetIfChanged<TObj, TRet>(this TObj pThis,ref TRet backingField, TRet newValue, [System.Runtime.CompilerServices.CallerMemberName]string pPropertyName = null)
            where TObj : ReactorNSObject
        {
            // Check to see if the new value is different
            Boolean lbdifferent = !System.Collections.Generic.EqualityComparer<TRet>.Default.Equals(backingField, newValue);

            // If it is different set the value
            if (lbdifferent)
            {
                // Equal values (by EqualityComparer<TRet>.Default, so Equals for classes) leave
                // the field untouched and raise nothing; two nulls count as equal.
                backingField = newValue;

                // Notify the main class
                pThis.RaisePropertyChangedEvent(pPropertyName);
            }
        }
    }
}
