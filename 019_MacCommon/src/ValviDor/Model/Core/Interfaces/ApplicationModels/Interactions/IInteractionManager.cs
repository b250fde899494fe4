namespace ValviDor.Model.Core.Interfaces.ApplicationModels.Interactions
{
	/// <summary>
	/// Sets and tells the interaction (tool) the canvas's input goes to, by its key.
	/// </summary>
	public interface IInteractionManager
	{
		string CurrentInteractionKey { get; }

		void SetCurrentInteraction(string pKey);
	}
}
