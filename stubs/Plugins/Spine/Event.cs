// Stand-in for the Spine runtime: Event, named by the Timeline interface.
namespace Spine
{
	public class Event
	{
	}
}
