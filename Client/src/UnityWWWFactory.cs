/*
 * Returns a new UnityWWW each call; each instance holds one request's state.
 */
using Domain;
using Services;

public class UnityWWWFactory:IWWWFactory {
	public IWWW GetWWW() {
		return new UnityWWW();
	}
}
