/*
 * Type registry contract: map a service type to one implementation or a list of them, and resolve
 * instances.
 */
using System;
using System.Linq;

namespace VeldaTix.Injector
{
    public interface ITypeResolver
    {
        void Register(Type pType, Type pImplementor, RegisterType pRegisterType = RegisterType.Single);
        object Resolve(Type pType);
        T Resolve<T>(bool pCreate = true) where T : class;
    }

    public enum RegisterType
    {
        Single,
        Multi
    }
}
