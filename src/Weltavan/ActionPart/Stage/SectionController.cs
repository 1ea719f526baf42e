using System;
using System.Collections.Generic;
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
	/// <summary>
	/// Builds the stage under this transform: each step starts at its music section's start time
	/// times Scale.x, and each element sits at the start of its row with its y times Scale.y.
	/// Layers that start disabled are built when their layer is enabled.
	/// </summary>
	public class SectionController : MonoBehaviour
	{
		private class Step
		{
			public readonly StepData data;
			public readonly RTStepData runtimeData;
			public readonly float x;

			public Step(StepData data_, RTStepData runtimeData_, float x_)
			{
				data = data_;
				runtimeData = runtimeData_;
				x = x_;
			}
		}

		public event Action<MUACStageElement> onCreateElement;

		private SequenceData _sequenceData;
		private List<MusicSection> _musicSections = new List<MusicSection>();
		private List<Step> _steps = new List<Step>();
		private List<MUACStageElement> _elements = new List<MUACStageElement>();

		public SequenceData sequenceData
		{
			get
			{
				return _sequenceData;
			}
		}

		public List<MusicSection> musicSections
		{
			get
			{
				return _musicSections;
			}
		}

		public IEnumerable<MUACStageElement> elements
		{
			get
			{
				return _elements;
			}
		}

		/// <summary>
		/// The x where the last step ends.
		/// </summary>
		public float length
		{
			get
			{
				var step = _steps.SafeGetLast();
				return step != null ? step.x + step.runtimeData.length : 0.0f;
			}
		}

		public void Setup(SequenceData sequenceData, MUMusicBase music, ElementManager elementManager)
		{
			_sequenceData = sequenceData;

			_musicSections.Clear();
			MusicSection prev = null;
			for (int i = 0; i < music.sections.Count; ++i)
			{
				prev = new MusicSection(i, prev, music.sections[i], music.samplingRate, music.offset);
				_musicSections.Add(prev);
			}

			sequenceData.UpdateRuntimeData(elementManager, _musicSections);

			_steps.Clear();
			float speed = sequenceData.Scale.x;
			foreach (var step in sequenceData.Steps)
			{
				var rtStep = RTStepData.New(step, speed);
				if (rtStep != null)
				{
					_steps.Add(new Step(step, rtStep, step.MusicSection.startTime * speed));
				}
			}
		}

		public void Build()
		{
			foreach (var step in _steps)
			{
				Build(step, layer => !layer.runtimeDisabled);
			}
		}

		/// <summary>
		/// Enables the disabled layers of the named layer index in the steps that start at or after
		/// x, and builds their elements.
		/// </summary>
		public void EnableLayer(int layerIndex, float x)
		{
			foreach (var step in _steps)
			{
				if (step.x < x)
				{
					continue;
				}
				var enabled = new List<LayerData>();
				foreach (var layer in step.data.Layers)
				{
					if (layer.runtimeDisabled && _sequenceData.GetLayerIndex(layer.Name) == layerIndex && layerIndex >= 0)
					{
						layer.runtimeDisabled = false;
						enabled.Add(layer);
					}
				}
				if (enabled.Count > 0)
				{
					Build(step, enabled.Contains);
				}
			}
		}

		public void Cleanup()
		{
			foreach (var element in _elements.ToArray())
			{
				element.Deactive();
			}
			_elements.Clear();
		}

		void Build(Step step, Predicate<LayerData> match)
		{
			float scaleY = _sequenceData.Scale.y;
			foreach (var cell in step.runtimeData.cells)
			{
				foreach (var layer in cell.layers)
				{
					foreach (var row in layer.rows)
					{
						if (!match(row.data.parent) || row.data.Row == null)
						{
							continue;
						}
						foreach (var data in row.data.Row)
						{
							if (data.RuntimeData == null)
							{
								continue;
							}
							var element = data.CreateStageElement(this, transform, row.bounds + step.x, data.Y * scaleY);
							if (element != null)
							{
								_elements.Add(element);
								element.onRelease += OnReleaseElement;
								if (onCreateElement != null)
								{
									onCreateElement(element);
								}
							}
						}
					}
				}
			}
		}

		void OnReleaseElement(MUACStageElement element)
		{
			element.onRelease -= OnReleaseElement;
			_elements.Remove(element);
		}
	}
}
