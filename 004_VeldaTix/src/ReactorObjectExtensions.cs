using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace VeldaTix
{
    /// <summary>
    /// Setter helpers that write the backing field and raise PropertyChanged only when the value
    /// really changes.
    /// </summary>
    public static class ReactorObjectExtensions
    {
        /// <summary>
        /// Raises on PropertyChanged for the expression passed in.
        /// </summary>
        /// <typeparam name="TObj">Object deriving from ReactorObject</typeparam>
        /// <typeparam name="TRet">Return type of the property expression</typeparam>
        /// <param name="pThis"></param>
        /// <param name="property">Lamdba epxression of Object.Property</param>
        /// <param name="backingField">The backing field that needs to be changed</param>
        /// <param name="newValue">The new value for the property</param>
        public static void RaiseAndSetIfChanged<TObj, TRet>(this TObj pThis,
                                                            Expression<Func<TObj, TRet>> property,
                                                            ref TRet backingField,
                                                            TRet newValue)
                                                           where TObj : ReactorObject
        {
            // A null expression passes a null name, and listeners then receive a null
            // PropertyName.
            var fPropertyName = property != null ? property.GetMemberInfo().Name : null;
            RaiseAndSetIfChanged<TObj, TRet>(pThis, ref backingField, newValue, fPropertyName);
        }

        /// <summary>
        /// Raises a property changed for a property. 
        /// </summary>
        /// <typeparam name="TObj">Object deriving from ReactorObject</typeparam>
        /// <typeparam name="TRet">The type of the property</typeparam>
        /// <param name="pThis"></param>
        /// <param name="backingField"></param>
        /// <param name="newValue">The new value for the property</param>
        /// <param name="pPropertyName">The property name of the name, is value is null, the name of the method is used</param>
        public static void RaiseAndSetIfChanged<TObj, TRet>(this TObj pThis,
                                                            ref TRet backingField,
                                                            TRet newValue,
                                                            [CallerMemberName] string pPropertyName = null)
                                                            where TObj : ReactorObject
        {
            // The field is written before the event is raised, so handlers that read the property
            // see the new value; when the values are equal, nothing happens.
            var fIsDifferent = !EqualityComparer<TRet>.Default.Equals(backingField, newValue);
            if (fIsDifferent)
            {
                backingField = newValue;
                pThis.RaisePropertyChangedEvent(pPropertyName);
            }
        }
    }
}
