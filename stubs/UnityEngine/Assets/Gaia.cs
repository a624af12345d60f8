// Stands in for the Gaia (Procedural Worlds) types the project's Gaia files name: the resource DNA record and FullSerializer's data value.
namespace Gaia
{
	public class ResourceProtoDNA
	{
	}
}

namespace Gaia.FullSerializer
{
	public sealed class fsData
	{
	}
}
