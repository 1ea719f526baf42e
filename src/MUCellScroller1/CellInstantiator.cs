/*
 * Contract for making, sizing and switching scroller cells: Instantiate builds a new cell, and
 * OnActive and OnDeactive get the cell with its index.
 */
namespace MUCellScroller1
{
	public interface CellInstantiator
	{
		ICell Instantiate(); // 新規生成
        void Cleanup();
        float cellSize { get; }
		CellSizeType cellSizeType { get; }
		void OnActive( ICell cell, int index );
		void OnDeactive( ICell cell, int index );
    }

    public enum CellSizeType
    {
        Fixing,
    }
}
