using System;
using System.Collections.Generic;
using Autofac;

namespace Mirilix.DIContainer
{
	/// <summary>
	/// IDIContainer on Autofac. Registrations may come after a Resolve, so they are kept and the
	/// Autofac container is built again from all of them on the first Resolve after a change.
	/// </summary>
	public class DIContainerAutofac : IDIContainer
	{
		private readonly List<Action<ContainerBuilder>> m_oRegistrations = new List<Action<ContainerBuilder>>();
		private IContainer m_oContainer;

		/// <summary>
		/// The same instance comes back for every Resolve of T.
		/// </summary>
		public void RegisterInstance<T>(T pInstance) where T : class
		{
			if (pInstance == null)
				throw new ArgumentNullException(nameof(pInstance));

			Register(b => b.RegisterInstance(pInstance).As<T>().ExternallyOwned());
		}

		/// <summary>
		/// Each Resolve of TService builds a new TImplementation, its constructor arguments resolved
		/// from this container.
		/// </summary>
		public void RegisterType<TService, TImplementation>() where TImplementation : TService
		{
			Register(b => b.RegisterType<TImplementation>().As<TService>());
		}

		public T Resolve<T>()
		{
			if (m_oContainer == null)
			{
				ContainerBuilder lBuilder = new ContainerBuilder();
				foreach (Action<ContainerBuilder> lRegistration in m_oRegistrations)
					lRegistration(lBuilder);
				m_oContainer = lBuilder.Build();
			}

			return m_oContainer.Resolve<T>();
		}

		private void Register(Action<ContainerBuilder> pRegistration)
		{
			m_oRegistrations.Add(pRegistration);

			// The next Resolve builds a container that holds this registration too.
			if (m_oContainer != null)
			{
				m_oContainer.Dispose();
				m_oContainer = null;
			}
		}
	}
}
