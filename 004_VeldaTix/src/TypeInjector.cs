/*
 * Implements ITypeResolver with two dictionaries: single registrations map a type to one
 * implementation, and multi registrations collect a list. Resolution reads only the single map and
 * builds objects with Activator.CreateInstance, so implementations need a public parameterless
 * constructor. Resolve<T> can also keep one lazily created instance per registration.
 */
using VeldaTix.Injector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaTix
{
    public class TypeInjector : ITypeResolver
    {
        #region Attributes
        private Dictionary<Type, TypeInjectorItem> m_oSingleTypeCache;
        private Dictionary<Type, List<Type>> m_oMultiTypeCache;
        #endregion

        #region Constructors

        public TypeInjector()
        {
            m_oSingleTypeCache = new Dictionary<Type, TypeInjectorItem>();
            m_oMultiTypeCache = new Dictionary<Type, List<Type>>();
        }
        #endregion

        #region TypeResolver
        public void Register(Type pType, Type pImplementation, RegisterType pRegisterType = RegisterType.Single)
        {
            switch (pRegisterType)
            {
                case RegisterType.Single:
                    // The first single registration for a type wins; later ones are ignored
                    // without error.
                    if (!m_oSingleTypeCache.ContainsKey(pType))
                    {
                        var fItem = new TypeInjectorItem() { Implementor = pImplementation };
                        m_oSingleTypeCache.Add(pType, fItem);
                    }
                    break;
                case RegisterType.Multi:
                    List<Type> fList = null;
                    if (!m_oMultiTypeCache.TryGetValue(pType, out fList))
                    {
                        fList = new List<Type>();
                        m_oMultiTypeCache.Add(pType, fList);
                    }

                    // Multi registrations append in order, with no duplicate check.
                    fList.Add(pImplementation);
                    break;
            }
        }

        public T Resolve<T>(bool pCreate = true) where T : class
        {
            TypeInjectorItem fItem = null;
            if (m_oSingleTypeCache.TryGetValue(typeof(T), out fItem))
            {
                // With pCreate true, each call makes a new object; with false, the cached instance
                // is made once and shared. Example: two Resolve<IBindCommand>(false) calls return
                // the same object, while two default calls return two.
                if (pCreate)
                {
                    return (T)Activator.CreateInstance(fItem.Implementor);
                }

                if (fItem.Instance == null)
                {
                    fItem.Instance = Activator.CreateInstance(fItem.Implementor);
                }

                return (T)fItem.Instance;
            }

            return null;
        }

        public object Resolve(Type pType)
        {
            TypeInjectorItem fItem = null;
            if (pType != null && m_oSingleTypeCache.TryGetValue(pType, out fItem))
            {
                // Always creates a new instance and ignores the one cached by Resolve<T>; a null
                // or unregistered type yields null.
                return Activator.CreateInstance(fItem.Implementor);
            }

            return null;
        }
        #endregion

        #region Classes
        /// <summary>
        /// Holds the implementation type and, once Resolve&lt;T&gt;(false) has run, its shared
        /// instance.
        /// </summary>
        private class TypeInjectorItem
        {
            public Type Implementor { get; set; }

            public object Instance { get; set; }
        }
        #endregion
    }
}
