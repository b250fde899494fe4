namespace Mirilix.DIContainer
{
	/// <summary>
	/// A dependency container: instances and types are registered under the type callers ask for,
	/// and Resolve gives back the registered instance, or a new object of the registered type built
	/// with its own dependencies resolved from the same container.
	/// </summary>
	public interface IDIContainer
	{
		void RegisterInstance<T>(T pInstance) where T : class;

		void RegisterType<TService, TImplementation>() where TImplementation : TService;

		T Resolve<T>();
	}
}
