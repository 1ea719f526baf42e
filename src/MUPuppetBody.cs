/*
 * Serialized data for a puppet body: its skinned mesh renderer, the ids of the hand pieces
 * required on the left and right, and the accessory descriptors that come with it. All of it is
 * set in the inspector and exposed read-only.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class MUPuppetBody : MonoBehaviour
{
	[Serializable]
	public struct Hands
	{
		[Serializable]
		public struct Required
		{
			[SerializeField]
			private int _id;



			public Required( int id_ )
			{
				_id = id_;
			}



			public int id
			{
				get
				{
					return _id;
				}
			}
		}


		
		[SerializeField]
		private Required _left;

		[SerializeField]
		private Required _right;



		public Required left
		{
			get
			{
				return _left;
			}
		}

		public Required right
		{
			get
			{
				return _right;
			}
		}
	}



	[SerializeField]
	private SkinnedMeshRenderer		_skinnedMeshRenderer;

	[SerializeField]
	private Hands					_hands;

	[SerializeField]
	private MUPuppetAccessory.InfoWithRequired[]		_accessories;



	public SkinnedMeshRenderer skinnedMeshRenderer
	{
		get
		{
			return _skinnedMeshRenderer;
		}
	}

	/// <summary>
	/// Hands is a struct, so this getter returns a copy.
	/// </summary>
	public Hands hands
	{
		get
		{
			return _hands;
		}
	}

	public MUPuppetAccessory.InfoWithRequired[] accessories
	{
		get
		{
			return _accessories;
		}
	}
}
