// Stands in for UnityEngine.ScriptableObject: a data asset made from a script class.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
