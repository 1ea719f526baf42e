/*
 * The names match Android's storage permission names, but the values are only 0 and 1.
 */
using UnityEngine;

namespace PRITALIX
{
	public enum AndroidPermission
	{
		READ_EXTERNAL_STORAGE,
		WRITE_EXTERNAL_STORAGE,
	}
}
