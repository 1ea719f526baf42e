/*
 * Maps element type strings to the runtime classes that interpret them, and keeps one cache of
 * scene objects per type string, built from prefabs passed to AddPrefab. CreateRuntimeData picks a
 * class by an element's first type string, creates it, and lets it read its settings and store the
 * caches it needs. SetData stores the cache it finds at that moment, so prefabs should be
 * registered before runtime data is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Weltavan.ActionPart.Stage
{
	public class ElementManager : IElementRuntimeDataCreator, UUIObject
	{
		public class InstanceCache : UUIObject
		{
			private InstanceCache() {}

			public void Cleanup()
			{
				UUObject.CleanupObject(ref _instances);
			}

			/// <summary>
			/// Returns null for a prefab without a MUACStageElement component. The second callback
			/// subscribes each item's onRelease, so releasing the element hands the item back
			/// through cache._instances.Release; this relies on the field being assigned by the
			/// time a release happens.
			/// </summary>
			public static InstanceCache New(GameObject prefab_)
			{
				MUACStageElement pbse = prefab_.GetComponent<MUACStageElement>();

				if (pbse != null)
				{
					InstanceCache cache = new InstanceCache();

					cache._instances = new MUACStageObjectCache<MUACStageElement>(() => {
						return InstantiateStageElement(prefab_);
					},
					item => {
						item.value.onRelease += obj => {
							cache._instances.Release(item);
						};
					},
					0);

					return cache;
				}

				return null;
			}

			public MUACStageObjectCache<MUACStageElement> instances { get {return _instances;} }

			private MUACStageObjectCache<MUACStageElement> _instances;

			static MUACStageElement InstantiateStageElement(GameObject prefab)
			{
				GameObject instance = MonoBehaviour.Instantiate(prefab);
				MUACStageElement mb2d = instance.GetComponent<MUACStageElement>();

				// prefab はコンポーネント必須なので、このチェックいらないが……
				if(mb2d == null)
				{
				    MonoBehaviour.DestroyImmediate(instance);
				}

				return mb2d;
			}
		}

		public ElementManager()
		{
			_types = new Dictionary<string, Type>
			{
				{"Action", typeof(ActionPart.Stage.RTActionData)},
				{"Jump", typeof(ActionPart.Stage.RTJumpData)},
				{"Rhythm", typeof(ActionPart.Stage.RTRhythmData)},
				{"Hold", typeof(ActionPart.Stage.RTHoldData)},
				{"Ovation", typeof(ActionPart.Stage.RTOvationData)},
				{"MagicalBox", typeof(ActionPart.Stage.RTMagicalBoxData)},
				{"Floor", typeof(ActionPart.Stage.RTFloorData)},
				{"Slope", typeof(ActionPart.Stage.RTSlopeData)},
				{"Swing", typeof(ActionPart.Stage.RTSwingData)},
				{"Trampoline", typeof(ActionPart.Stage.RTTrampolineData)},
				{"Rope", typeof(ActionPart.Stage.RTRopeData)},
				{"FireRing", typeof(ActionPart.Stage.RTFireRingData)},
				{"BalanceBall", typeof(ActionPart.Stage.RTBalanceBallData)},
			};

			_instances = new Dictionary<string, InstanceCache>();
		}

		/// <summary>
		/// Passes the cache dictionary to UUObject.CleanupObject, then starts an empty dictionary
		/// so the manager can take new prefabs.
		/// </summary>
		public void Cleanup()
		{
			UUObject.CleanupObject(ref _instances);

			_instances = new Dictionary<string, InstanceCache>();
		}

		public void AddPrefab(string typeFull, GameObject asset)
		{
			if (asset == null)
			{
				return;
			}

			var cache = InstanceCache.New(asset);
			if (cache != null)
			{
				_instances.SafeAdd(typeFull, cache);
			}
		}

		public InstanceCache GetInstanceCache(string typeFull)
		{
			return _instances.SafeGet(typeFull);
		}

		/// <summary>
		/// Looks up by the enum's name, so it finds only caches added in AddPrefab under exactly
		/// that name.
		/// </summary>
		public InstanceCache GetInstanceCache(ElementType elementType)
		{
			return _instances.SafeGet(elementType.ToString());
		}

		/// <summary>
		/// The type string must match a key in _types, and the class needs a public parameterless
		/// constructor for Activator. An unknown string, or a class not derived from
		/// ElementRuntimeData, gives null.
		/// </summary>
		public IElementRuntimeData CreateRuntimeData(ElementData data)
		{
			Type et;
			if ( _types.TryGetValue(data.Type[0], out et) )
			{
				var obj = Activator.CreateInstance(et) as ElementRuntimeData;
				if (obj != null)
				{
					obj.SetData(this, data);
					return obj;
				}
			}

			return null;
		}

		private Dictionary<string, Type> _types;
		private Dictionary<string, InstanceCache> _instances;
	}
}
