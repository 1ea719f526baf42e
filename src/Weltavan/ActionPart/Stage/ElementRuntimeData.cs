/*
 * Turns each stage element into a runtime object that reads its settings once and later produces
 * the matching scene object. SetData runs once per element: the base version stores the cache for
 * the element's own type string, and subclasses parse their values by position and keep extra
 * caches or link data to pass on. CreateStageElement takes an instance from that cache, reparents
 * it, and initializes it with bounds and a base height; it returns null when no cache exists or
 * the cache gives nothing. RTStepData lays out a step's layers and rows along the step's length as
 * equal-width cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Weltavan.ActionPart.Stage
{
	public class ElementRuntimeData : IElementRuntimeData
	{
		/// <summary>
		/// RTActionData, RTJumpData, RTRhythmData, RTOvationData and RTHoldData add this to the
		/// base height, so y = 2 becomes 3.4. The other subclasses pass y unchanged.
		/// </summary>
		protected const float MarkHeight = 1.4f;

		public ElementManager.InstanceCache instanceCache
		{
			get
			{
				return _instanceCache;
			}
		}

		/// <summary>
		/// The base values stand for subclasses that do not override them: type None, zero width
		/// and height, and no control layer.
		/// </summary>
		public virtual ElementType elementType
		{
			get
			{
				return ElementType.None;
			}
		}

		public virtual float width
		{
			get
			{
				return 0.0f;
			}
		}
		public virtual float height
		{
			get
			{
				return 0.0f;
			}
		}

		public virtual string controlLayer
		{
			get
			{
				return null;
			}
		}

		public virtual void SetData(ElementManager elementManager, ElementData data)
		{
			_instanceCache = elementManager.GetInstanceCache(data.GetElementType());
		}

		public virtual MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			return null;
		}

		/// <summary>
		/// Returns null when there is no cache or SafePop yields nothing. Because
		/// worldPositionStays is false, SetParent keeps the pooled object's local transform values,
		/// so the object is placed relative to the new parent.
		/// </summary>
		protected MUACStageElement GetInstance(Transform parent)
		{
			if (_instanceCache != null)
			{
				MUCList<MUACStageElement>.Item item = _instanceCache.instances.SafePop();
				if (item != null)
				{
					MUACStageElement instance = item.value;

					instance.transform.SetParent(parent, false);

					return instance;
				}
			}

			return null;
		}

		private ElementManager.InstanceCache _instanceCache;
	}

	public class RTActionData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Action;
			}
		}

		/// <summary>
		/// Value 0 holds the skill attribute that is later passed to Init.
		/// </summary>
		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			_skillAttribute = UUExt.ParseForEnum<MUActAttr>(data.GetStringValue(0));
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soStar = GetInstance(parent) as MUACSOStar;
			if (soStar == null)
			{
				return null;
			}

			soStar.Init(bounds.min,
				y + MarkHeight,
				_skillAttribute);

			return soStar;
		}

		MUActAttr _skillAttribute;
	}

	public class RTJumpData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Jump;
			}
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soJump = GetInstance(parent) as MUACSOJump;
			if (soJump == null)
			{
				return null;
			}

			soJump.Init(bounds.min, y + MarkHeight);

			return soJump;
		}
	}

	public class RTRhythmData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Rhythm;
			}
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soRhythm = GetInstance(parent) as MUACSORhythm;
			if (soRhythm == null)
			{
				return null;
			}

			soRhythm.Init(bounds.min,
				y + MarkHeight);

			return soRhythm;
		}
	}

	public class RTHoldData : ElementRuntimeData
	{
		public int length
		{
			get
			{
				return _length;
			}
		}

		public MUActAttr markSA
		{
			get
			{
				return _markSA;
			}
		}

		public ElementManager.InstanceCache actionInstanceCache
		{
			get
			{
				return _actionInstanceCache;
			}
		}

		public ElementManager.InstanceCache actionReleaseInstanceCache
		{
			get
			{
				return _actionReleaseInstanceCache;
			}
		}

		public MusicSection musicSection
		{
			get
			{
				return _musicSection;
			}
		}

		public override ElementType elementType
		{
			get
			{
				return ElementType.Hold;
			}
		}

		/// <summary>
		/// Value layout: 0 is the attribute, 1 the length, 2 the height. The music section comes
		/// from the owning step (element, then row, then layer, then step), so the parent links
		/// must be set before this runs. The action and action-release caches are kept for the hold
		/// object, which receives this runtime data in Init.
		/// </summary>
		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			_musicSection = data.parent.parent.parent.MusicSection;
			_markSA = data.GetSAValue(0);
			_length = data.GetIntValue(1);
			_height = data.GetFloatValue(2);
			_actionInstanceCache = elementManager.GetInstanceCache(ElementType.Action);
			_actionReleaseInstanceCache = elementManager.GetInstanceCache(ElementType.ActionRelease);
		}

		public override float height
		{
			get
			{
				return _height;
			}
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soHold = GetInstance(parent) as MUACSOMarkHold;
			if (soHold == null)
			{
				return null;
			}

			// The stored height is multiplied by the sequence's vertical scale at creation time,
			// so 2 × 0.5 = 1. Slopes and ropes scale their height the same way.
			soHold.Init(bounds,
				y + MarkHeight,
				_height * sectionController.sequenceData.Scale.y,
				this);

			return soHold;
		}

		float _height;
		int _length;
		MUActAttr _markSA;
		MusicSection _musicSection;
		ElementManager.InstanceCache _actionInstanceCache;
		ElementManager.InstanceCache _actionReleaseInstanceCache;
	}

	public class RTOvationData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Ovation;
			}
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soCoin = GetInstance(parent) as MUACSOCoin;
			if (soCoin == null)
			{
				return null;
			}

			soCoin.Init(bounds.min, y + MarkHeight);

			return soCoin;
		}
	}

	public class RTMagicalBoxData : ElementRuntimeData
	{
		public MagicalBoxRareLevel rareLevel
		{
			get
			{
				return _rareLevel;
			}
		}

		public override ElementType elementType
		{
			get
			{
				return ElementType.MagicalBox;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value 0 is the rare level; an index out of range gives default(MagicalBoxRareLevel).
			_rareLevel = data.GetEnumValue<MagicalBoxRareLevel>(0);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soMagicalBox = GetInstance(parent) as MUACSOMagicalBox;
			if (soMagicalBox == null)
			{
				return null;
			}

			soMagicalBox.Init(bounds,
				y,
				_rareLevel);

			return soMagicalBox;
		}

		private MagicalBoxRareLevel _rareLevel;
	}

	public class RTFloorData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Floor;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value 0 is the length; the floor-block cache is handed to the floor's Init together
			// with it.
			_length = data.GetIntValue(0);
			_blockInstanceCache = elementManager.GetInstanceCache(ElementType.FloorBlock);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soFloor = GetInstance(parent) as MUACSOFloor;
			if (soFloor == null)
			{
				return null;
			}

			soFloor.Init(_blockInstanceCache,
				bounds,
				y,
				_length);

			return soFloor;
		}

		int _length;
		ElementManager.InstanceCache _blockInstanceCache;
	}

	public class RTSlopeData : ElementRuntimeData
	{
		public override float height
		{
			get
			{
				return _height;
			}
		}

		public override ElementType elementType
		{
			get
			{
				return ElementType.Slope;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value layout: 0 is the height, 1 the length; the slope-block cache goes to Init
			// alongside them.
			_height = data.GetFloatValue(0);
			_length = data.GetIntValue(1);
			_blockInstanceCache = elementManager.GetInstanceCache(ElementType.SlopeBlock);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soSlope = GetInstance(parent) as MUACSOSlope;
			if (soSlope == null)
			{
				return null;
			}

			soSlope.Init(_blockInstanceCache,
				bounds,
				y,
				_height * sectionController.sequenceData.Scale.y,
				_length);

			return soSlope;
		}

		float _height;
		int _length;
		ElementManager.InstanceCache _blockInstanceCache;
	}

	public class RTSwingData : ElementRuntimeData
	{
		public int length
		{
			get
			{
				return _length;
			}
		}

		public float swing
		{
			get
			{
				return _swing;
			}
		}

		public MUActAttr holdSA
		{
			get
			{
				return _holdSA;
			}
		}

		public ElementManager.InstanceCache actionInstanceCache
		{
			get
			{
				return _actionInstanceCache;
			}
		}

		public ElementManager.InstanceCache jumpInstanceCache
		{
			get
			{
				return _jumpInstanceCache;
			}
		}

		public ElementManager.InstanceCache holdInstanceCache
		{
			get
			{
				return _holdInstanceCache;
			}
		}

		public ElementManager.InstanceCache actionReleaseInstanceCache
		{
			get
			{
				return _actionReleaseInstanceCache;
			}
		}

		public MusicSection musicSection
		{
			get
			{
				return _musicSection;
			}
		}

		public int successLayer
		{
			get
			{
				return _successLayer;
			}
		}

		public override ElementType elementType
		{
			get
			{
				return ElementType.Swing;
			}
		}

		/// <summary>
		/// Value layout: 0 is the length, 1 the swing, 2 the hold attribute, 3 the name of the
		/// success layer. The step's parent, four parent hops up, turns that name into an index, so
		/// the whole chain from element to the step's parent must be linked before this runs.
		/// </summary>
		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			_musicSection = data.parent.parent.parent.MusicSection;
			_length = data.GetIntValue(0);
			_swing = data.GetFloatValue(1);
			_holdSA = data.GetSAValue(2);
			_successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(3));
			_actionInstanceCache = elementManager.GetInstanceCache(ElementType.Action);
			_jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
			_holdInstanceCache = elementManager.GetInstanceCache(ElementType.Hold);
			_actionReleaseInstanceCache = elementManager.GetInstanceCache(ElementType.ActionRelease);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soSwing = GetInstance(parent) as MUACSOSwing;
			if (soSwing == null)
			{
				return null;
			}

			soSwing.Init(bounds,
				y,
				this);

			return soSwing;
		}

		int _length;
		float _swing;
		MUActAttr _holdSA;
		int _successLayer;
		MusicSection _musicSection;
		ElementManager.InstanceCache _actionInstanceCache;
		ElementManager.InstanceCache _jumpInstanceCache;
		ElementManager.InstanceCache _holdInstanceCache;
		ElementManager.InstanceCache _actionReleaseInstanceCache;
	}

	public class RTTrampolineData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Trampoline;
			}
		}

		public int successLayer
		{
			get
			{
				return _successLayer;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value 0 names the success layer, and the jump cache is passed to Init.
			_successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(0));
			_jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soTrampoline = GetInstance(parent) as MUACSOTrampoline;
			if (soTrampoline == null)
			{
				return null;
			}

			soTrampoline.Init(_jumpInstanceCache,
				bounds,
				y,
				_successLayer);

			return soTrampoline;
		}

		private int _successLayer;
		private ElementManager.InstanceCache _jumpInstanceCache;
	}

	public class RTRopeData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.Rope;
			}
		}

		public int length
		{
			get
			{
				return _length;
			}
		}

		public override float height
		{
			get
			{
				return _height;
			}
		}

		public int successLayer
		{
			get
			{
				return _successLayer;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);
			
			// Value layout: 0 is the height, 1 the length, 2 the name of the success layer.
			_height = data.GetFloatValue(0);
			_length = data.GetIntValue(1);
			_successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(2));
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soRope = GetInstance(parent) as MUACSORope;
			if (soRope == null)
			{
				return null;
			}

			soRope.Init(bounds,
				y,
				_height * sectionController.sequenceData.Scale.y,
				_length,
				_successLayer);

			return soRope;
		}

		float _height;
		int _length;
		int _successLayer;
	}

	public class RTFireRingData : ElementRuntimeData
	{
		public ElementManager.InstanceCache jumpInstanceCache
		{
			get
			{
				return _jumpInstanceCache;
			}
		}

		/// <summary>
		/// Fixed at 1 rather than read from the values.
		/// </summary>
		public override float height
		{
			get
			{
				return 1.0f;
			}
		}

		public override ElementType elementType
		{
			get
			{
				return ElementType.FireRing;
			}
		}

		public int successLayer
		{
			get
			{
				return _successLayer;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value 0 names the success layer. The fire-ring object receives this runtime data in
			// Init and can read successLayer and jumpInstanceCache from it.
			_successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(0));
			_jumpInstanceCache = elementManager.GetInstanceCache(ElementType.Jump);
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soFireRing = GetInstance(parent) as MUACSOFireRing;
			if (soFireRing == null)
			{
				return null;
			}

			soFireRing.Init(bounds,
				y,
				this);

			return soFireRing;
		}

		int _successLayer;
		ElementManager.InstanceCache _jumpInstanceCache;
	}

	public class RTBalanceBallData : ElementRuntimeData
	{
		public override ElementType elementType
		{
			get
			{
				return ElementType.BalanceBall;
			}
		}

		public int successLayer
		{
			get
			{
				return _successLayer;
			}
		}

		public override void SetData(ElementManager elementManager, ElementData data)
		{
			base.SetData(elementManager, data);

			// Value layout: 0 is the length, 1 the name of the success layer; the resolved index
			// is exposed through successLayer.
			_length = data.GetIntValue(0);
			_successLayer = data.parent.parent.parent.parent.GetLayerIndex(data.GetStringValue(1));
		}

		public override MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			var soBalanceBall = GetInstance(parent) as MUACSOBalanceBall;
			if (soBalanceBall == null)
			{
				return null;
			}

			soBalanceBall.Init(bounds,
				y,
				_length);

			return soBalanceBall;
		}

		int _length;
		int _successLayer;
	}

	/// <summary>
	/// Runtime layout of one step: a run of equal-width cells that covers the step's scaled length,
	/// where each cell lists, per name slot, the rows that begin in it.
	/// </summary>
	public class RTStepData
	{
		/// <summary>
		/// A row placed within a step: its data together with the x range it covers, measured from
		/// the step's start.
		/// </summary>
		public class Row
		{
			public Row(RowData data_, MUBounds1 bounds_)
			{
				_data = data_;

				_bounds = bounds_;
			}

			public RowData data
			{
				get
				{
					return _data;
				}
			}

			public MUBounds1 bounds
			{
				get
				{
					return _bounds;
				}
			}

			private RowData _data;
			private MUBounds1 _bounds;
		}

		/// <summary>
		/// Collects every row that begins in a given cell, from all layers that share one name
		/// slot.
		/// </summary>
		public class Layer
		{
			public IEnumerable<Row> rows
			{
				get
				{
					return _rows;
				}
			}

			public void AddRow(RowData row, MUBounds1 bounds)
			{
				_rows.Add(new Row(row, bounds));
			}

			private List<Row> _rows = new List<Row>();
		}

		/// <summary>
		/// One column of the step. Its layers array has one entry per name slot: index 0 for
		/// unnamed layers and i + 1 for the named layer at index i.
		/// </summary>
		public class Cell
		{
			public Cell(int layerCount_, MUBounds1 bounds_)
			{
				_bounds = bounds_;

				_layers = new Layer[layerCount_];

				for (int i = 0; i < layerCount_; ++i)
				{
					_layers[i] = new Layer();
				}
			}

			public MUBounds1 bounds
			{
				get
				{
					return _bounds;
				}
			}

			public Layer[] layers
			{
				get
				{
					return _layers;
				}
			}

			private MUBounds1 _bounds;
			private Layer[] _layers;
		}

		protected RTStepData() {}

		/// <summary>
		/// Returns null for a step without a music section, because the layout is sized from that
		/// section's length.
		/// </summary>
		public static RTStepData New(StepData step, float scale)
		{
			if (step.MusicSection != null)
			{
				RTStepData rtStep = new RTStepData();

				rtStep.CreateRuntimeData(step, scale);

				return rtStep;
			}

			return null;
		}

		public float length
		{
			get
			{
				return _length;
			}
		}

		public int cellCount
		{
			get
			{
				return _cells.Count;
			}
		}

		public IEnumerable<Cell> cells
		{
			get
			{
				return _cells;
			}
		}

		private void CreateRuntimeData(StepData step, float scale)
		{
			// The total width is the section length times scale, so 2.0 × 10 = 20.
			_length = step.MusicSection.Length * scale;

			SequenceData seq = step.parent;
			// Slot 0 collects unnamed layers and each named layer goes to its index plus one, so
			// the array needs one slot more than the named count.
			int layCount = seq.namedLayerCount + 1;

			int maxRowLen = 0;

			// レイヤーを名前順に
			List<LayerData>[] orderedLayers = new List<LayerData>[layCount];

			for (int i = 0; i < orderedLayers.Length; ++i)
			{
				orderedLayers[i] = new List<LayerData>();
			}

			foreach (var lay in step.Layers)
			{
				// name 指定無しの場合は、unnamed が対象
				int oli = UUExt.IsNullOrEmpty(lay.Name) ? 0 : seq.GetLayerIndex(lay.Name)+1;

				orderedLayers[oli].Add(lay);

				// The cell count is the largest row count of any layer, so no layer has more rows
				// than there are cells.
				if (maxRowLen < lay.Rows.Count)
				{
					maxRowLen = lay.Rows.Count;
				}
			}

			// セルを作る
			if (maxRowLen > 0)
			{
				float x0 = 0.0f;
				// Cells split the length evenly, so a length of 20 with 4 cells gives 0–5, 5–10,
				// 10–15 and 15–20.
				float unitX = _length / maxRowLen;

				for (int i = 0; i < maxRowLen; ++i)
				{
					Cell cell = new Cell(layCount, new MUBounds1(x0, x0 + unitX));

					_cells.Add(cell);

					x0 += unitX;
				}

				// レイヤーとセルの構築
				int li = 0;

				// li advances once per name slot, not once per layer, so layers that share a name
				// add their rows to the same cell.layers entry.
				foreach (List<LayerData> layers in orderedLayers)
				{
					foreach (var lay in layers)
					{
						int rowCount = lay.Rows.Count;

						if (rowCount == 0)
						{
							continue;
						}

						int prevRowIndex = -1;

						x0 = 0.0f;
						// Each layer's rows get their own width, length / rowCount, which does not
						// depend on the cell width.
						unitX = _length / rowCount;

						// ローデータの持つ行数と、ランタイムデータの持つセルの数は一致しているはずだが、
						// データの不備を想定した作りにしている
						int i = 0;
						foreach (var cell in _cells)
						{
							// Integer division maps cells to rows. With 4 cells, 2 rows and length
							// 20, i = 0..3 gives 0, 0, 1, 1, so row 0 joins cell 0 spanning 0–10
							// and row 1 joins cell 2 spanning 10–20. A row is attached only to the
							// first cell it reaches. Because rowCount never exceeds the cell
							// count, the row index rises by at most one per cell and no row is
							// skipped.
							int rowIndex = i * rowCount / _cells.Count;

							if (rowIndex > prevRowIndex)
							{
								prevRowIndex = rowIndex;

								var rd = lay.Rows.SafeGet(prevRowIndex);
								if (rd != null)
								{
									cell.layers[li].AddRow(rd, new MUBounds1(x0, x0 + unitX));
								}
								else
								{
									Debug.LogWarning("");
								}

								// x0 advances only when a new row starts, so it keeps pace with
								// the rows rather than the cells.
								x0 += unitX;
							}

							++i;
						}
					}

					++li;
				}
			}
		}

		private float _length;
		private List<Cell> _cells = new List<Cell>();
	}
}
