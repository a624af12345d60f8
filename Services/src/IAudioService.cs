using Domain;

namespace Services
{
	/// <summary>
	/// Plays the game's sounds by name and keeps the player's sound on/off choice.
	/// </summary>
	public interface IAudioService
	{
		/// <summary>
		/// True when the sound started.
		/// </summary>
		bool PlaySound(GameState gs, string name, int times = 1, float volume = 1f);

		void StopAllAudio(GameState gs);

		/// <summary>
		/// Turns the sound off when on, on when off.
		/// </summary>
		void ToggleSound(GameState gs);
	}
}
