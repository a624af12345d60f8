/*
 * Character stub subclass that declares nothing of its own.
 */
namespace Domain.Pelnevik
{
	public class PelnevikCharacterStub : CharacterStub
	{
	}
}
