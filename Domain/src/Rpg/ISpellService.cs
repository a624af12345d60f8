namespace Domain.Rpg
{
	/// <summary>
	/// Casting spells: the caster's client checks and shoots, and tells the server of the cast.
	/// </summary>
	public interface ISpellService
	{
		Result CastSpell(GameState gs, int spellId, string targetId, float rot);
		void SendSpellCastCommandToServer(GameState gs, Command comm);
		Result CastSpellComm(GameState gs, Command comm);
	}
}
