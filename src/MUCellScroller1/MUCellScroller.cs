/*
 * Recycles a fixed set of cells along one scroll axis. A row turns its tracked scroll position
 * into the index of the first cell under the view. Whenever that index moves, the row deactivates
 * the index leaving the view and activates the one entering, passing both to a CellInstantiator.
 * FixedSizeRow backs this with an MUReusedInstanceList whose capacity equals the visible count, so
 * the leaving and entering indices land on the same instance, which is moved and re-bound.
 * FixedSizeRowNoneCell sends the same index notifications with null cells.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MUCellScroller1
{
	/// <summary>
	/// No-op defaults for ICell; subclasses backed by a GameObject override the members they
	/// support.
	/// </summary>
	public class Cell : ICell
	{
		public virtual bool active
		{
			get { return false; }
			set { }
		}

		public virtual object data
		{
			get { return null; }
			set { }
		}

		public virtual float position
		{
			get { return 0; }
			set { }
		}

		public virtual void Cleanup()
		{}
	}

	public class Cells : List<ICell>
	{}

	public class GOCell : Cell
	{
		protected GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		override public bool active
		{
			get { return _gameObject.activeSelf; }
			set { _gameObject.SetActive( value ); }
		}

		override public void Cleanup()
		{
			if(_gameObject != null)
			{
				GameObject.Destroy( _gameObject );
				_gameObject = null;
			}
		}

		public static T New<T>( Transform parent_, GameObject prefab_ ) where T : GOCell, new()
		{
			// OnInit runs after _gameObject is assigned, so subclass initialisation can use it.
			var newCell = new T();
			newCell._gameObject = UUExt.AddChild( parent_, prefab_ );
			newCell.OnInit();
			return newCell;
		}

		protected virtual void OnInit()
		{}
	}

	public class GOCellX : GOCell
	{
		override public float position
		{
			get { return _gameObject.transform.localPosition.x; }
			set { UUExt.SetLocalPositionX( _gameObject, value ); }
		}
	}

	public class GOCellY : GOCell
	{
		override public float position
		{
			// Y is negated so that a larger position moves the object down.
			get { return -_gameObject.transform.localPosition.y; }
			set { UUExt.SetLocalPositionY( _gameObject, -value ); }
		}
	}


	public class ViewRange
	{
		private float _min;
		private float _max;

		public ViewRange(float min_, float max_)
		{
			_min = min_;
			_max = max_;
		}

		public ViewRange(float size_)
		{
			// Centres the range on zero, so a size of 100 gives -50..50; _min reads the max
			// property, which is why _max is assigned first.
			_max = size_ * 0.5f;
			_min = -max;
		}

		public float min
		{
			get { return _min; }
		}

		public float max
		{
			get { return _max; }
		}

		public float range
		{
			get { return _max - _min; }
		}
	}


	public abstract class Row
	{
		public abstract void Initialize( ViewRange viewRange_, CellInstantiator cellType_, float cellOffset_ = 0f );

		public abstract void Cleanup();

		public abstract void Track( float position );
	}


	public class FixedSizeRowBase : Row
	{
		protected ViewRange _viewRange;
		protected CellInstantiator _cellType;
		protected float _viewPosition;

		protected float _cellSize;
		protected float _cellOffset;
		protected int _cellPosition;

		public CellInstantiator cellType
		{
			get { return _cellType; }
		}

		public float viewPosition
		{
			get { return _viewPosition; }
		}

		virtual protected int viewCellCount
		{
			get { return 0; }
		}

		public void RefreshCells()
		{
			// Fills every visible slot from scratch. Each step deactivates cp0 - viewCellCount,
			// which maps to the same pooled cell as cp0, and then activates cp0. With the base
			// viewCellCount of 0 the loop does nothing.
			var position = GetViewPosition();
			var cp0 = GetCellPosition( position );
			var cp1 = cp0 + viewCellCount;
			_cellPosition = cp0;
			while(cp0 < cp1)
			{
				RefreshCell( cp0 - viewCellCount, cp0++ );
			}
		}

		virtual protected void RefreshCell( int deactiveCP, int activeCP )
		{
			_cellType.OnDeactive( null, deactiveCP );
			_cellType.OnActive( null, activeCP );
		}

		private void OnScrolling()
		{
			var position = GetViewPosition();
			var cp = GetCellPosition( position );
			// Scrolling forward, each step retires the first visible index and activates the one
			// just past the end. Scrolling back, each step decrements first, then retires the
			// index past the end and activates the new first one. A large jump steps through every
			// index in between.
			if(_cellPosition < cp)
			{
				while(_cellPosition < cp)
				{
					RefreshCell( _cellPosition, _cellPosition + viewCellCount );
					++_cellPosition;
				}
			}
			else if(_cellPosition > cp)
			{
				while(_cellPosition > cp)
				{
					--_cellPosition;
					RefreshCell( _cellPosition + viewCellCount, _cellPosition );
				}
			}
		}

		override public void Track( float position )
		{
			_viewPosition = position;
			OnScrolling();
		}

		protected float GetViewPosition()
		{
			// Converts the tracked position into the view's leading edge in cell space by adding
			// the range minimum and removing the cell offset.
			return _viewPosition + _viewRange.min - _cellOffset;
		}

		protected int GetCellPosition( float p )
		{
			// The cast truncates toward zero, so a negative position is moved down by one; p = -10
			// with size 30 gives 0, then -1.
			var cp = (int)(p / _cellSize);
			if(p < 0)
			{
				--cp;
			}
			return cp;
		}

		protected float GetObjectPosition( int p )
		{
			// Centre of cell p: with size 30 and offset 0, cell 0 sits at 15 and cell 2 at 75.
			return (p + 0.5f) * _cellSize + _cellOffset;
		}

		override public void Cleanup()
		{
			_viewRange = null;
			if(_cellType != null)
			{
				_cellType.Cleanup();
				_cellType = null;
			}
			_viewPosition = 0;
			_cellSize = 0;
			_cellOffset = 0;
			_cellPosition = 0;
		}

		override public void Initialize( ViewRange viewRange_, CellInstantiator cellType_, float cellOffset_ = 0f )
		{
			_viewRange = viewRange_;
			_cellType = cellType_;
			_cellOffset = cellOffset_;
			_cellSize = _cellType.cellSize;
			// One extra cell covers partly shown cells at the edges; a range of 100 with cells of
			// 30 gives ceil(3.33) + 1 = 5. Cells are created before RefreshCells because
			// viewCellCount may read them.
			var cc = Mathf.CeilToInt( (_viewRange.max - _viewRange.min) / _cellSize ) + 1;
			InitializeViewCells( cc );
			RefreshCells();
		}
		protected virtual void InitializeViewCells( int cellCount )
		{}
	}

	public class FixedSizeRowNoneCell : FixedSizeRowBase
	{
		private int _viewCellCount;

		override protected int viewCellCount
		{
			get { return _viewCellCount; }
		}

		override protected void InitializeViewCells( int cellCount )
		{
			_viewCellCount = cellCount;
		}

		override public void Cleanup()
		{
			_viewCellCount = 0;
			base.Cleanup();
		}
	}

	public class FixedSizeRow : FixedSizeRowBase
	{
		private MUReusedInstanceList<ICell> _cells;

		override protected int viewCellCount
		{
			get { return _cells.capacity; }
		}

		override protected void RefreshCell( int deactiveCP, int activeCP )
		{
			var dc = _cells.Get( deactiveCP );
			dc.active = false;
			_cellType.OnDeactive( dc, deactiveCP );

			var ac = _cells.Get( activeCP );
			ac.position = GetObjectPosition( activeCP );
			ac.active = true;
			_cellType.OnActive( ac, activeCP );
		}

		override protected void InitializeViewCells( int cellCount )
		{
			_cells = new MUReusedInstanceList<ICell>( ()=>
			                                          {
				return _cellType.Instantiate();
			                                          }, cellCount );
			foreach(var cell in _cells)
			{
				cell.position = 0;
				cell.active = false;
			}
		}

		override public void Cleanup()
		{
			if(_cells != null)
			{
				// Cells are cleaned up before base.Cleanup releases _cellType.
				foreach(var cell in _cells)
				{
					cell.Cleanup();
				}
				_cells = null;
			}
			base.Cleanup();
		}
	}
}
