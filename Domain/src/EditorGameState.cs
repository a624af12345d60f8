using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// State used by the data editor, holding the animals of the user being edited.
	/// </summary>
	public class EditorGameState : GameState
	{
		public IList<Domain.Vhorse.Animal> editorAnimals;
	}
}
