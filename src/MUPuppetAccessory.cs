/*
 * Describes an accessory attached to a puppet. The component holds serialized mesh root, joint and
 * physics objects plus a list of accessory descriptors, and finds its skinned mesh renderer under
 * the mesh root in Awake. Info identifies an accessory by group, id and color and compares by
 * those values. InfoWithRequired adds the accessories it needs, and its copy constructor can
 * recolor them. The texture and additiveColor setters write into the renderer's shared material
 * and swap its shader, so the change reaches every renderer sharing that material.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Because of this attribute, Awake and its renderer lookup also run in the editor.
/// </summary>
[ExecuteInEditMode]
public class MUPuppetAccessory : MonoBehaviour
{
	[Serializable]
	public class Info
	{
		[SerializeField]
		protected int _groupId;

		[SerializeField]
		protected int _id;

		[SerializeField]
		protected int _color;



		


		public Info()
		{

		}

		
		public Info( int groupId_, int id_, int color_ )
		{
			_groupId	= groupId_;
			_id			= id_;
			_color		= color_;
		}



		public int groupId
		{
			get
			{
				return _groupId;
			}
		}

		public int id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public int color
		{
			get
			{
				return _color;
			}
		}

		
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Equal only for the exact same runtime type, so an Info and an InfoWithRequired with the
		/// same three values are not equal here; the required list is never compared.
		/// </summary>
		public override bool Equals( System.Object obj )
		{
			if ( obj == null || GetType() != obj.GetType() )
			{
				return false;
			}
			else
			{
				Info cInfoData = ( Info )obj;
				
				return (
							_groupId	== cInfoData._groupId &&
							_id			== cInfoData._id &&
							_color		== cInfoData._color
						);
			}
		}

		/// <summary>
		/// Unlike Equals, this checks no runtime type, so Info(1,2,0) == InfoWithRequired(1,2,0) is
		/// true. Being static, it is picked by the compile-time types of the operands.
		/// </summary>
		public static bool operator == ( Info a, Info b )
		{
			// ReferenceEquals makes two nulls equal; the object casts below keep the null checks
			// from calling this operator again.
			if ( System.Object.ReferenceEquals( a, b ) )
			{
				return true;
			}
			else if ( ( ( object )a == null ) || ( ( object )b == null ) )
			{
				return false;
			}
			else
			{
				return (
							a._groupId	== b._groupId &&
							a._id		== b._id &&
							a._color	== b._color
						);
			}
		}

		public static bool operator != ( Info a, Info b )
		{
			return !( a == b );
		}
	}


	[Serializable]
	public class InfoWithRequired : Info
	{
		[SerializeField]
		private List<Info>  _requiredAccessories;



		/// <summary>
		/// The required list starts as null, so readers of requiredAccessories must allow for that.
		/// </summary>
		public InfoWithRequired( int groupId_, int id_, int color_ ) : base( groupId_, id_, color_ )
		{
			_requiredAccessories = null;
		}

		/// <summary>
		/// Copies an accessory with an optional recolor. A color_ of 0 keeps the source color and
		/// required list. Any other value becomes the new color and is also given to required
		/// entries whose color is 0, while entries with their own color are kept; for example,
		/// color_ 5 over {(1,2,0),(1,3,7)} gives {(1,2,5),(1,3,7)}. Kept entries are the same Info
		/// objects as in the source.
		/// </summary>
		public InfoWithRequired( InfoWithRequired acc_, int color_ )
		{
			_groupId    = acc_._groupId;
			_id         = acc_.id;

			if ( color_ == 0 )
			{
				_color	= acc_.color;

				_requiredAccessories = new List<Info>();
				// A null source list, as left by the three-int constructor, copies as an empty
				// list.
				foreach ( var reqAcc in acc_._requiredAccessories ?? new List<Info>() )
				{
					_requiredAccessories.Add( reqAcc );
				}
			}
			else
			{
				_color	= color_;

				_requiredAccessories = new List<Info>();
				foreach ( var reqAcc in acc_._requiredAccessories ?? new List<Info>() )
				{
					if ( reqAcc.color == 0 )
					{
						_requiredAccessories.Add( new Info ( reqAcc.groupId, reqAcc.id, color_ ) );
					}
					else
					{
						_requiredAccessories.Add( reqAcc );
					}
				}
			}
			


		
		}



		public List<Info> requiredAccessories
		{
			get
			{
				return _requiredAccessories;
			}
		}
	}



	[SerializeField]
	protected GameObject	_meshRoot;

	[SerializeField]
	protected GameObject	_jointNode;

	[SerializeField]
	protected GameObject	_outerPhysics;

	[SerializeField]
	protected GameObject	_innerPhysics;

	[SerializeField]
	protected List<InfoWithRequired>	_accessories;



	SkinnedMeshRenderer	_skinnedMeshRenderer;



	public GameObject meshRoot
	{
		get
		{
			return _meshRoot;
		}
	}

	public GameObject jointNode
	{
		get
		{
			return _jointNode;
		}
	}

	public GameObject outerPhysics
	{
		get
		{
			return _outerPhysics;
		}
	}

	public GameObject innerPhysics
	{
		get
		{
			return _innerPhysics;
		}
	}

	SkinnedMeshRenderer skinnedMeshRenderer
	{
		get
		{
			return _skinnedMeshRenderer;
		}
	}

	public List<InfoWithRequired> accessories
	{
		get
		{
			return _accessories;
		}
	}
	
	/// <summary>
	/// Returns null before Awake or when no renderer was found. Setting also switches the shared
	/// shader to MUShader.UnlitTexture.
	/// </summary>
	public Texture texture
	{
		get
		{
			return ( _skinnedMeshRenderer != null ) ? _skinnedMeshRenderer.sharedMaterial.mainTexture : null;
		}
		set
		{
			if ( _skinnedMeshRenderer != null )
			{
				_skinnedMeshRenderer.sharedMaterial.mainTexture	= value;
				_skinnedMeshRenderer.sharedMaterial.shader		= MUShader.UnlitTexture;
			}
		}
	}

	/// <summary>
	/// Set-only and requires Awake to have found a renderer. It switches to the add-color shader
	/// only when that shader is not already set, then writes the tint.
	/// </summary>
	public Color additiveColor
	{
		set
		{
			if ( _skinnedMeshRenderer.sharedMaterial.shader != MUShader.UnlitTextureAddColor )
			{
				_skinnedMeshRenderer.sharedMaterial.shader = MUShader.UnlitTextureAddColor;
			}
			
			_skinnedMeshRenderer.sharedMaterial.color = value;
		}
	}



	protected virtual void Awake()
	{
		// Only the first SkinnedMeshRenderer found on meshRoot or its active children is used.
		_skinnedMeshRenderer = _meshRoot.GetComponentInChildren<SkinnedMeshRenderer>();
	}
}
