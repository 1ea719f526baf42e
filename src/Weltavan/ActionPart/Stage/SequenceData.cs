using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
	/// <summary>
	/// ステージ全体: 曲、縮尺、名前つきレイヤー、区間ごとのステップ.
	/// scale は [1秒あたりの長さ, 高さの倍率].
	/// </summary>
	[Serializable]
	public class SequenceData : Data
	{
		public SequenceData()
		{
			scale = new List<float> { 1.0f, 1.0f };
			layers = new List<string>();
			steps = new List<StepData>();
		}

		public string Music
		{
			get
			{
				return music;
			}
		}

		public Vector2 Scale
		{
			get
			{
				return new Vector2(scale.Count > 0 ? scale[0] : 1.0f, scale.Count > 1 ? scale[1] : 1.0f);
			}
		}

		public List<StepData> Steps
		{
			get
			{
				return steps;
			}
		}

		public int namedLayerCount
		{
			get
			{
				return layers.Count;
			}
		}

		/// <summary>
		/// -1 when the name is not one of the named layers.
		/// </summary>
		public int GetLayerIndex(string name)
		{
			return layers.IndexOf(name);
		}

		protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
		{
			proc.Property("music", ref music, string.Empty);
			proc.Property("scale", ref scale);
			proc.Property("layers", ref layers);
			proc.DataProperty<StepData>("steps", ref steps, this);
		}

		/// <summary>
		/// Each step takes the music section of its name; a step whose name matches no section gets
		/// none, and so no runtime data.
		/// </summary>
		public void UpdateRuntimeData(ElementManager elementManager, List<MusicSection> sections)
		{
			foreach (var step in steps)
			{
				step.UpdateRuntimeData(elementManager, this, sections.Find(s => s.sectionName == step.Section));
			}
		}

		[SerializeField]
		string music;

		[SerializeField]
		List<float> scale;

		[SerializeField]
		List<string> layers;

		[SerializeField]
		List<StepData> steps;
	}
}
