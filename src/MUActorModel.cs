/*
 * Gives a character model access to its eye and right-hand transforms and its renderers. Body and
 * hand meshes are swapped by copying the mesh and rebinding bones by name onto this model's
 * skeleton. Textures go to per-renderer materials. Tint is written to the shared materials.
 */
using UnityEngine;
using System;

public class MUActorModel : MonoBehaviour {
	[SerializeField]
	private Transform				_eye;

	[SerializeField]
	private Transform				_handR;

	[SerializeField]
	private SkinnedMeshRenderer[]	_bodyRenderers;

	[SerializeField]
	private SkinnedMeshRenderer		_handRRenderer;

	[SerializeField]
	private SkinnedMeshRenderer		_handLRenderer;

	[SerializeField]
	private SkinnedMeshRenderer		_eyeRenderer;

	[SerializeField]
	private SkinnedMeshRenderer		_mouthRenderer;

	/// <summary>
	/// Hand types are stored as bit fields and cast to HandType by leftHand and rightHand.
	/// </summary>
	[SerializeField]
	private PRITALIX.IntBits4				_rightHand;
	
	[SerializeField]
	private PRITALIX.IntBits4				_leftHand;

	/// <summary>
	/// Writes sharedMaterial colour, so every renderer using those materials is tinted, not just
	/// this model. Awake starts the tint at black.
	/// </summary>
	public Color additiveColor {
		set {
			foreach (var r in _bodyRenderers) {
				r.sharedMaterial.color = value;
			}
			_handRRenderer.sharedMaterial.color = value;
			_handLRenderer.sharedMaterial.color = value;
			_eyeRenderer.sharedMaterial.color   = value;
			_mouthRenderer.sharedMaterial.color = value;
		}
	}
	public Transform eye {
		get {
			return _eye;
		}
	}
	
	public Transform handR {
		get {
			return _handR;
		}
	}
	
	public SkinnedMeshRenderer rightHandMeshRenderer {
		get {
			return _handRRenderer;
		}
		set {
			SetSkinnedMesh(_handRRenderer, value);
		}
	}

	public SkinnedMeshRenderer leftHandMeshRenderer {
		get {
			return _handLRenderer;
		}
		set {
			SetSkinnedMesh(_handLRenderer, value);
		}
	}

	public MUActor.HandType leftHand {
		get {
			return (MUActor.HandType)_leftHand.value;
		}
	}
	
	public MUActor.HandType rightHand {
		get {
			return (MUActor.HandType)_rightHand.value;
		}
	}

	public int bodyRendererCount {
		get {
			return _bodyRenderers.Length;
		}
	}

	/// <summary>
	/// Indexes at or beyond the body renderer count are ignored.
	/// </summary>
	public void SetBodyMesh(int no, SkinnedMeshRenderer value) {
		if (no < _bodyRenderers.Length) {
			SetSkinnedMesh(_bodyRenderers[no], value);
		}
	}

	public SkinnedMeshRenderer GetBodyMesh(int no) {
		return no < _bodyRenderers.Length ? _bodyRenderers[no] : null;
	}

	public void ClearBodyMesh() {
		foreach (var smr in _bodyRenderers) {
			SetSkinnedMesh(smr, null);
		}
	}

	/// <summary>
	/// Uses material, which gives each renderer its own copy. A texture for slot 0 also goes to
	/// both hands.
	/// </summary>
	public void SetBodyTexture(int no, Texture value) {
		if (no < _bodyRenderers.Length) {
			_bodyRenderers[no].material.mainTexture = value;

			if (no == 0) {
				_handLRenderer.material.mainTexture = value;
				_handRRenderer.material.mainTexture = value;
			}
		}
	}

	public Texture GetBodyTexture(int no) {
		return no < _bodyRenderers.Length ? _bodyRenderers[no].material.mainTexture : null;
	}

	public void ClearBodyTexture() {
		foreach (var smr in _bodyRenderers) {
			smr.material.mainTexture = null;
		}
	}

	public Texture eyeTexture {
		get {
			return _eyeRenderer.material.mainTexture;
		}
		set {
			_eyeRenderer.material.mainTexture = value;
		}
	}

	public Texture mouthTexture {
		get {
			return _mouthRenderer.material.mainTexture;
		}
		set {
			_mouthRenderer.material.mainTexture = value;
		}
	}

	/// <summary>
	/// Copies the mesh, switches the shader and sets the colour to black. Each bone is looked up by
	/// name among the transforms under this renderer's rootBone; for example, source bones Hips and
	/// Spine bind to the local transforms with those names. A name with no match leaves a null
	/// entry. Passing null clears the mesh, material and bones.
	/// </summary>
	private void SetSkinnedMesh(SkinnedMeshRenderer smr, SkinnedMeshRenderer newSmr) {
		if (newSmr != null) {
			smr.sharedMesh                          = newSmr.sharedMesh;
			smr.sharedMaterial.shader               = MUShader.UnlitTextureAddColor;
			smr.sharedMaterial.color                = Color.black;

			Transform[] bones = new Transform[newSmr.bones.Length];
			Transform[] transforms = smr.rootBone.GetComponentsInChildren<Transform>();
			for (int i = 0; i < newSmr.bones.Length; i++) {
				bones[i] = Array.Find(transforms, (Transform c) => {return c.name == newSmr.bones[i].name;});
			}
			smr.bones = bones;
		} else {
			smr.sharedMesh     = null;
			smr.material       = null;
			smr.bones          = null;
		}
	}

	private void Awake() {
		additiveColor = Color.black;
	}
}
