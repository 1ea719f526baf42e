/*
 * Holds one stage step: the name of its music section and its layers, which PropertyProcess reads
 * and writes, plus a parent and a section object that are filled only at runtime.
 * SequenceData.UpdateRuntimeData looks the section up by name and calls this step's
 * UpdateRuntimeData, which then hands this step down to each layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
	/// <summary>
	/// 曲の区間ひとつ分のステージ. section で区間の名前を指す.
	/// </summary>
	[Serializable]
	public class StepData : Data
	{
		public StepData()
		{
			layers = new List<LayerData>();
		}

		public string Section
		{
			get
			{
				return section;
			}
		}

		public List<LayerData> Layers
		{
			get
			{
				return layers;
			}
		}

		public MusicSection MusicSection
		{
			get
			{
				return _musicSection;
			}
		}

		public SequenceData parent
		{
			get
			{
				return _parent;
			}
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("section", ref section, string.Empty);
			proc.DataProperty<LayerData>("layers", ref layers, this);
		}

		/// <summary>
		/// The section and parent are set before the layers, because element runtime data reads
		/// them through their parents.
		/// </summary>
		public void UpdateRuntimeData(ElementManager elementManager, SequenceData parent, MusicSection musicSection)
		{
			_parent = parent;
			_musicSection = musicSection;

			foreach (var layer in layers)
			{
				layer.UpdateRuntimeData(elementManager, this);
			}
		}

		[SerializeField]
		string section;

		[SerializeField]
		List<LayerData> layers;

		/// <summary>
		/// Runtime only and not serialized; stays null until UpdateRuntimeData runs, and the
		/// section can stay null when no name matched.
		/// </summary>
		[NonSerialized]
		SequenceData _parent;

		[NonSerialized]
		MusicSection _musicSection;
	}
}
