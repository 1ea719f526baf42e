/*
 * State each cell exposes: an active flag, an untyped data payload, a float position, and a
 * Cleanup hook.
 */
namespace MUCellScroller1
{
	public interface ICell
	{
		bool active { get; set; }
		object data { get; set; }
		float position { get; set; }

		//------------------------------
		// カスタム用
		//------------------------------
        void Cleanup();
    }
}
