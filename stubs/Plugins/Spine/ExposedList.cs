// Stand-in for the Spine runtime: ExposedList, Spine's list type.
using System.Collections.Generic;

namespace Spine
{
	public class ExposedList<T> : List<T>
	{
	}
}
