// Stand-in for the Spine runtime: AtlasPage, named by the TextureLoader interface.
namespace Spine
{
	public class AtlasPage
	{
	}
}
