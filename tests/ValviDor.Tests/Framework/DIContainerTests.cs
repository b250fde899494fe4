using Mirilix.DIContainer;
using Xunit;

namespace ValviDor.Tests.Framework
{
	// The measure-totals container as AApplicationBase fills it: shared contexts registered as
	// instances under their interface and their class, interactors registered as types.
	public class DIContainerTests
	{
		public interface IContext { }
		public class Context : IContext { }
		public interface IInteractor { Context Context { get; } }
		public class Interactor : IInteractor
		{
			public Interactor(Context pContext) { Context = pContext; }
			public Context Context { get; }
		}

		[Fact]
		public void RegisteredInstancesComeBackAndTypesResolveWithTheirDependencies()
		{
			IDIContainer container = new DIContainerAutofac();
			var context = new Context();
			container.RegisterInstance<IContext>(context);
			container.RegisterInstance<Context>(context);
			container.RegisterType<IInteractor, Interactor>();

			Assert.Same(context, container.Resolve<IContext>());
			IInteractor first = container.Resolve<IInteractor>();
			Assert.Same(context, first.Context);
			Assert.NotSame(first, container.Resolve<IInteractor>());
		}
	}
}
