/*
 * Holds the type resolver, which defaults to a new TypeInjector, and a static Application instance
 * that Binder.BindCommand resolves services from.
 */
using VeldaTix.Injector;
using System;

namespace VeldaTix
{
    public class ReactorApplication
    {
        private ITypeResolver m_oResolver;

        public ReactorApplication(ITypeResolver pResolver)
        {
            m_oResolver = pResolver;
        }

        public ReactorApplication()
        {
            m_oResolver = new TypeInjector();
        }

        public static ReactorApplication Application { get; set; }

        public ITypeResolver Resolver { get { return m_oResolver; } set { m_oResolver = value; } }

        /// <summary>
        /// Casts whatever the resolver returns; an unregistered type gives null for reference
        /// types.
        /// </summary>
        public T Resolve<T>(Type pType)
        {
            return (T)m_oResolver.Resolve(pType);
        }
    }
}
