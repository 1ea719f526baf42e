// Stand-in for the Unity engine: UnityEngine.UI.BaseMeshEffect, Shadow and Outline, text/graphic effects (no mesh).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour { }

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
	}
}
