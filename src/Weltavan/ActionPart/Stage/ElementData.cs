/*
 * Holds the stored stage tree, in which layers own rows and rows own elements. Each element keeps
 * a list of type strings and a list of string values that typed getters parse on demand. Loading
 * binds each field to a key in PropertyProcess. UpdateRuntimeData then walks from a layer to its
 * rows to their elements, linking each node to its parent before it descends, and asks an
 * ElementManager for each element's runtime object. ElementPosition addresses one element by four
 * indices, and MusicSection turns a section's sample positions into start times in seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
	public class Data : PRITALIX.JWData
	{
	}

	/// <summary>
	/// Four indices, from step down to element. A position counts as unset when any index is below
	/// zero, and the parameterless constructor leaves it that way by calling Clear, which sets all
	/// four to -1.
	/// </summary>
	[Serializable]
	public class ElementPosition
	{
		[SerializeField]
		private int stepIndex;

		[SerializeField]
		private int layerIndex;

		[SerializeField]
		private int rowIndex;

		[SerializeField]
		private int elementIndex;

		public ElementPosition()
		{
			Clear();
		}

		public ElementPosition(int stepIndex_, int layerIndex_, int rowIndex_, int elementIndex_)
		{
			stepIndex = stepIndex_;
			layerIndex = layerIndex_;
			rowIndex = rowIndex_;
			elementIndex = elementIndex_;
		}

		public int StepIndex
		{
			get
			{
				return stepIndex;
			}

			set
			{
				stepIndex = value;
			}
		}

		public int LayerIndex
		{
			get
			{
				return layerIndex;
			}

			set
			{
				layerIndex = value;
			}
		}

		public int RowIndex
		{
			get
			{
				return rowIndex;
			}

			set
			{
				rowIndex = value;
			}
		}

		public int ElementIndex
		{
			get
			{
				return elementIndex;
			}

			set
			{
				elementIndex = value;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return stepIndex < 0 || layerIndex < 0 || rowIndex < 0 || elementIndex < 0;
			}
		}

		public void Clear()
		{
			stepIndex = layerIndex = rowIndex = elementIndex = -1;
		}

		/// <summary>
		/// This is an overload that compares field by field against loose indices, not an override
		/// of object.Equals, so collections and == still compare references.
		/// </summary>
		public bool Equals(int stepIndex_, int layerIndex_, int rowIndex_, int elementIndex_)
		{
			return stepIndex == stepIndex_ &&
				layerIndex == layerIndex_ &&
				rowIndex == rowIndex_ &&
				elementIndex == elementIndex_;
		}

		public override string ToString()
		{
			return string.Format("{0}, {1}, {2}, {3}",
				StepIndex,
				LayerIndex,
				RowIndex,
				ElementIndex);
		}
	}

	/// <summary>
	/// The code here only reads the first entry of type, through ParseMainType and GetElementType.
	/// Values are read by position, and what each position means depends on the runtime class
	/// chosen from that first entry.
	/// </summary>
	[Serializable]
	public class ElementData : Data
	{
		public ElementData()
		{
			type = new List<string>();
			values = new List<string>();
		}

		public ElementData(ElementType type_)
		{
			type = new List<string> { type_.ToString() };
			values = new List<string>();
		}

		public ElementData(ElementType type_, string value_)
		{
			type = new List<string> { type_.ToString() };
			values = new List<string> { value_ };
		}

		public List<string> Type
		{
			get
			{
				return type;
			}
		}

		public float Y
		{
			get
			{
				return y;
			}
		}

		public List<string> Values
		{
			get
			{
				return values;
			}
		}

		public int Sub
		{
			get
			{
				return sub;
			}
		}

		public RowData parent
		{
			get
			{
				return _parent;
			}
		}

		public ElementRuntimeData RuntimeData
		{
			get
			{
				return _runtimeData;
			}
		}

		/// <summary>
		/// The key strings are the stored names, so a field can be renamed only if its key string
		/// stays the same.
		/// </summary>
		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("type", ref type);
			proc.Property("y", ref y, 0.0f);
			proc.Property("values", ref values);
			proc.Property("sub", ref sub, 0);
		}

		/// <summary>
		/// Gives None when the list is null or empty, or when its first entry does not parse as an
		/// ElementType.
		/// </summary>
		public ElementType ParseMainType()
		{
			ElementType t;

			if (type != null &&
				type.Count > 0 &&
				UUExt.TryParseForEnum<ElementType>(type[0], out t))
			{
				return t;
			}

			return ElementType.None;
		}

		public string GetElementType()
		{
			return type != null && type.Count > 0 ? type[0] : string.Empty;
		}

		/// <summary>
		/// Every value getter treats a negative or past-the-end index as absent: strings come back
		/// empty and numbers come back as zero. The numeric getters also give zero for text that
		/// does not parse, so "abc" at index 1 makes GetIntValue(1) return 0.
		/// </summary>
		public string GetStringValue(int index)
		{
			if (index >= 0 && index < values.Count)
			{
				return values[index];
			}

			return string.Empty;
		}

		public float GetFloatValue(int index)
		{
			float f;
			if (index >= 0 && index < values.Count &&
				float.TryParse(values[index], out f))
			{
				return f;
			}

			return 0.0f;
		}

		public int GetIntValue(int index)
		{
			int i;
			if (index >= 0 && index < values.Count &&
				int.TryParse(values[index], out i))
			{
				return i;
			}

			return 0;
		}

		public MUActAttr GetSAValue(int index)
		{
			if (index >= 0 && index < values.Count)
			{
				return UUExt.ParseForEnum<MUActAttr>(values[index]);
			}

			return MUActAttr.None;
		}

		/// <summary>
		/// An index out of range gives default(T); in-range text goes straight to
		/// UUExt.ParseForEnum.
		/// </summary>
		public T GetEnumValue<T>(int index)
		{
			if (index >= 0 && index < values.Count)
			{
				return UUExt.ParseForEnum<T>(values[index]);
			}

			return default(T);
		}

		/// <summary>
		/// The parent link is stored before the runtime object is created. Several runtime SetData
		/// overrides walk up the parent chain from this element while they run, as far as the step
		/// and the step's parent.
		/// </summary>
		public void UpdateRuntimeData(ElementManager elementManager, RowData parent)
		{
			_parent = parent;

			_runtimeData = elementManager.CreateRuntimeData(this) as ElementRuntimeData;
		}

		/// <summary>
		/// Valid only after UpdateRuntimeData has produced a runtime object, because the call goes
		/// straight to it.
		/// </summary>
		public MUACStageElement CreateStageElement(SectionController sectionController, Transform parent, MUBounds1 bounds, float y)
		{
			return _runtimeData.CreateStageElement(sectionController, parent, bounds, y);
		}

		[SerializeField]
		List<string> type;

		[SerializeField]
		float y;

		[SerializeField]
		List<string> values;

		[SerializeField]
		int sub;

		[NonSerialized]
		RowData _parent;

		[NonSerialized]
		ElementRuntimeData _runtimeData;
	}

	[Serializable]
	public class RowData : Data
	{
		public RowData(){}

		public List<ElementData> Row
		{
			get
			{
				return row;
			}
		}

		public LayerData parent
		{
			get
			{
				return _parent;
			}
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.DataProperty<ElementData>("row", ref row, this);
		}

		/// <summary>
		/// Sets its own parent before visiting its elements, so data.parent.parent already resolves
		/// to the layer while each element's runtime SetData runs.
		/// </summary>
		public void UpdateRuntimeData(ElementManager elementManager, LayerData parent)
		{
			_parent = parent;

			if (row != null)
			{
				foreach (var col in row)
				{
					col.UpdateRuntimeData(elementManager, this);
				}
			}
		}

		[SerializeField]
		List<ElementData> row;

		[NonSerialized]
		LayerData _parent;
	}

	[Serializable]
	public class LayerData : Data
	{
		public LayerData(){}

		public bool Disabled
		{
			get
			{
				return disabled;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public List<RowData> Rows
		{
			get
			{
				return rows;
			}
		}

		public StepData parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Copied from the stored disabled flag on every UpdateRuntimeData, and free to change
		/// during play without altering what was loaded.
		/// </summary>
		public bool runtimeDisabled
		{
			get
			{
				return _runtimeDisabled;
			}

			set
			{
				_runtimeDisabled = value;
			}
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("name", ref name, string.Empty);
			proc.Property("disabled", ref disabled, false);
			proc.DataProperty<RowData>("rows", ref rows, this);
		}

		public void UpdateRuntimeData(ElementManager elementManager, StepData parent)
		{
			_parent = parent;

			_runtimeDisabled = disabled;

			if (rows != null)
			{
				foreach (var row in rows)
				{
					row.UpdateRuntimeData(elementManager, this);
				}
			}
		}

		[SerializeField]
		bool disabled;

		[SerializeField]
		string name;

		[SerializeField]
		List<RowData> rows;

		[NonSerialized]
		StepData _parent;

		[NonSerialized]
		bool _runtimeDisabled;
	}

	public class MusicSection
	{
		public readonly MUMusicBase.Section section;
		public readonly int sectionIndex;
		public readonly float startTime;

		/// <summary>
		/// Sections must be built in order, each given the one before it. A section's length and
		/// bar count are filled in only when its successor is constructed, so the last section
		/// keeps zero for both. Example: with rate 44100 and offset 4410, the first section starts
		/// at 4410/44100 = 0.1 s. A next section at sample 88200 starts at 92610/44100 = 2.1 s and
		/// sets the first section's length to 2.0 s.
		/// </summary>
		public MusicSection(int index, MusicSection prev, MUMusicBase.Section ms, int samplingRate, int offset)
		{
			sectionIndex = index;
			section = ms;

			if (prev != null)
			{
				startTime = (float)(ms.StartTimeSamples+offset) / (float)samplingRate;

				prev.length = startTime - prev.startTime;
				prev.barCount = ms.StartBar - prev.section.StartBar;
			}
			else
			{
				startTime = (float)offset / (float)samplingRate;
			}
		}

		public int BarCount
		{
			get
			{
				return barCount;
			}
		}

		public float Length
		{
			get
			{
				return length;
			}
		}

		public string sectionName
		{
			get
			{
				return section != null ? section.Name : null;
			}
		}

		int barCount;
		float length;
	}
}
