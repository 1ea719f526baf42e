/*
 * String constants matching the values Android's getExternalStorageState returns for mounted and
 * read-only mounted storage.
 */
namespace PRITALIX
{
	public static class AndroidExternalStorageState
	{
		public const string MEDIA_MOUNTED = "mounted";
		public const string MEDIA_MOUNTED_READ_ONLY = "mounted_ro";
	}
}
