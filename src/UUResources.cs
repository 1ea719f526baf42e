/*
 * Loads Unity assets by path from Resources, over HTTP, or from asset bundles kept in persistent
 * storage, downloaded directly, or expanded from downloaded packs, and reports outcomes as a
 * Result carrying a ResultCode. Asynchronous steps run as polling lambdas on a lazily created
 * singleton component; each returns true to be polled again and false when done. A static cache
 * dictionary holds loaded assets and in-flight markers, so concurrent requests for one bundle or
 * pack wait on a single load. Request, Request<T> and RequestGroup wrap LoadAsync<T> for queued,
 * nested, throttled and cancellable loads, and failures needing a decision go through onError with
 * finish and retry actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using PRITALIX;
using PRITALIX.AssetBundle;
using Object = UnityEngine.Object;

public class UUResources : UUMonoBehaviour
{
	public delegate void OnProgress(float progress);

	public delegate void OnCompletion<T>(Result<T> result) where T : Object;

	/// <summary>
	/// Receives the finished result together with a progress action and a completion action; the
	/// receiver decides when the load counts as done by invoking completion, which is how
	/// RequestCompletionControl lets extra work run after the asset arrives.
	/// </summary>
	public delegate void OnCompletionControl<T>(Result<T> result, Action<float> progress, Action completion) where T : Object;

	/// <summary>
	/// Maps raw load progress to the value given to listeners, for example pv =&gt; pv * 0.5f to
	/// keep the second half of a bar for work done after loading.
	/// </summary>
	public delegate float ConvertProgress(float progress);

	public enum LoadMode
	{
		Resources,
		AssetBundles,
		Both
	}

	/// <summary>
	/// Invalid marks a cache entry whose load has not finished, since AssetCache.isLoaded tests
	/// against it; every other value is a terminal outcome.
	/// </summary>
	public enum ResultCode
	{
		Invalid = -1,
		Success,
		Error,
		TimeOut,
		CRCMismatch,
		Cancel,
		CacheError,
		LoadAssetBundleFromFileError,
		PackageExpansionError,
		StorageShortage
	}

	/// <summary>
	/// Returned by LoadAsync&lt;T&gt; and passed down to the loaders; the downloaders check its
	/// isCancel on every poll, and Request.Cancel forwards to its Cancel.
	/// </summary>
	public class LoadHandle : UUAsyncHandle
	{
		protected LoadHandle()
		{
		}

		public static LoadHandle New()
		{
			LoadHandle handle = new LoadHandle();
			return handle;
		}

		public void Finish()
		{
		}
	}

	/// <summary>
	/// Outcome of a load: the requested path, a code and an asset array, built through the static
	/// factories. For group results isGroup is true and assets holds the children's
	/// Result&lt;Object&gt; objects in request order (Result derives from UnityEngine.Object), not
	/// the loaded assets themselves.
	/// </summary>
	public class Result<T> : Object where T : Object
	{
		private string _path;

		private ResultCode _code;

		private T[] _assets;

		private bool _isGroup;

		public string path
		{
			get
			{
				return _path;
			}
		}

		public ResultCode code
		{
			get
			{
				return _code;
			}
		}

		public T[] assets
		{
			get
			{
				return _assets;
			}
		}

		public T asset
		{
			get
			{
				// First element or null; a one-element array holding null, as NewWithAsset builds
				// for a missing asset, also yields null.
				return (_assets != null && 0 < _assets.Length) ? _assets[0] : null;
			}
		}

		public bool isGroup
		{
			get
			{
				return _isGroup;
			}
		}

		public static Result<T> NewWithAsset(string path_, T asset_)
		{
			Result<T> r = new Result<T>();
			r._path = path_;
			// Code is derived from the asset alone: Success when non-null, otherwise Error, so a
			// failed Resources load needs no separate code.
			r._code = (asset_ != null) ? ResultCode.Success : ResultCode.Error;
			// The array is allocated even for a null asset, so assets.Length is 1 here, while the
			// code-only overload below leaves assets null.
			r._assets = new[] { asset_ };
			r._isGroup = false;
			return r;
		}

		public static Result<T> NewWithAssets(string path_, ResultCode code_, T[] assets_)
		{
			Result<T> r = new Result<T>();
			r._path = path_;
			r._code = code_;
			r._assets = assets_;
			r._isGroup = false;
			return r;
		}

		public static Result<T> NewWithAssets(string path_, ResultCode code_, T[] assets_, bool isGroup_)
		{
			Result<T> r = new Result<T>();
			r._path = path_;
			r._code = code_;
			r._assets = assets_;
			r._isGroup = isGroup_;
			return r;
		}

		public static Result<T> NewWithAsset(string path_, ResultCode code_, T asset_)
		{
			Result<T> r = new Result<T>();
			r._path = path_;
			r._code = code_;
			r._assets = new[] { asset_ };
			r._isGroup = false;
			return r;
		}

		public static Result<T> NewWithAsset(string path_, ResultCode code_)
		{
			Result<T> r = new Result<T>();
			r._path = path_;
			r._code = code_;
			r._assets = null;
			r._isGroup = false;
			return r;
		}

		public Result<NT> ConvertType<NT>() where NT : Object
		{
			// Reinterprets the same array reference as NT[] without copying; the cast succeeds
			// only when the array's runtime element type is compatible with NT.
			Result<NT> r = Result<NT>.NewWithAssets(_path, _code, (NT[])(object)_assets, _isGroup);
			return r;
		}
	}

	/// <summary>
	/// Entry in s_assetCaches. _code starts at Invalid and is set through resultCode when the load
	/// finishes, so an entry can be inserted before loading begins and serve as a marker that other
	/// requests poll via isLoaded and progress.
	/// </summary>
	public abstract class AssetCache
	{
		private string _cacheCategory;

		protected ResultCode _code = ResultCode.Invalid;

		public AssetCache(string cacheCategory_)
		{
			_cacheCategory = cacheCategory_;
		}

		public virtual Object asset
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The base exposes no bundle and ignores writes; only AssetBundleCache stores one, which
		/// is how LoadAssetBundle tells a finished bundle entry from one still loading.
		/// </summary>
		public virtual AssetBundle assetBundle
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public virtual float progress
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public bool isLoaded
		{
			get
			{
				return _code != ResultCode.Invalid;
			}
		}

		public bool isCancel
		{
			get
			{
				return _code == ResultCode.Cancel;
			}
		}

		/// <summary>
		/// Setting this away from Invalid ends the wait of every loop polling isLoaded on this
		/// entry, so loaders assign assetBundle and progress before it.
		/// </summary>
		public virtual ResultCode resultCode
		{
			get
			{
				return _code;
			}
			set
			{
				_code = value;
			}
		}

		public string cacheCategory
		{
			get
			{
				return _cacheCategory;
			}
		}

		public abstract void Unload();
	}

	/// <summary>
	/// Marker for a pack being downloaded and expanded; it carries only progress and a result code,
	/// and Unload does nothing since the entry holds no asset or bundle.
	/// </summary>
	private class AssetBundlePackCache : AssetCache
	{
		protected float _progress;

		public AssetBundlePackCache(string cacheCategory_)
			: base(cacheCategory_)
		{
		}

		public override float progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
			}
		}

		public override void Unload()
		{
		}
	}

	/// <summary>
	/// Caches a Resources asset so repeat loads of the same path complete without loading again;
	/// Unload only drops the reference held here.
	/// </summary>
	private class ResourcesAssetCache : AssetCache
	{
		protected Object _asset;

		protected float _progress;

		protected bool _cancel;

		public ResourcesAssetCache(Object asset_, string cacheCategory_)
			: base(cacheCategory_)
		{
			_asset = asset_;
		}

		public override Object asset
		{
			get
			{
				return _asset;
			}
		}

		public override float progress
		{
			get
			{
				return _progress;
			}
			set
			{
				_progress = value;
			}
		}

		public override void Unload()
		{
			_asset = null;
		}
	}

	/// <summary>
	/// Owns a loaded AssetBundle plus the main asset picked from it. It can be created with a null
	/// bundle as an in-flight marker and filled in later through the assetBundle setter.
	/// </summary>
	private class AssetBundleCache : ResourcesAssetCache
	{
		private AssetBundle _assetBundle;

		private AssetBundleManifestData _manifestData;

		private string _url;

		public AssetBundleCache(string url_, AssetBundleManifestData manifestData_, AssetBundle assetBundle_, string cacheCategory_)
			: base(null, cacheCategory_)
		{
			_url = url_;
			_manifestData = manifestData_;
			// Goes through the setter so a bundle supplied at construction has its main asset
			// resolved immediately.
			this.assetBundle = assetBundle_;
		}

		public override AssetBundle assetBundle
		{
			get
			{
				return _assetBundle;
			}

			set
			{
				_assetBundle = value;
				if (_assetBundle != null)
				{
					// Main asset lookup: mainAssetName when the manifest sets one, otherwise the
					// bundle's own name, and failing both the first of all assets in the bundle;
					// an empty bundle leaves _asset null.
					if (string.IsNullOrEmpty(_manifestData.mainAssetName))
					{
						_asset = _assetBundle.LoadAsset(_manifestData.assetBundleName);
					}
					else
					{
						_asset = _assetBundle.LoadAsset(_manifestData.mainAssetName);
					}

					if (_asset == null)
					{
						Object[] a = _assetBundle.LoadAllAssets<Object>();
						if (a.Length > 0)
						{
							_asset = a[0];
						}
					}
				}
			}
		}

		public override void Unload()
		{
			if (_assetBundle != null)
			{
				// Unload(true) also destroys objects loaded from the bundle, so the cached asset
				// and anything handed out from it become invalid after this call.
				_assetBundle.Unload(true);
				_assetBundle = null;
			}
		}
	}

	/// <summary>
	/// Minimal IAssetBundleInfo built from a request path and manifest text; version and size are
	/// always 0.
	/// </summary>
	public class SimpleAssetBundleInfo : IAssetBundleInfo
	{
		private string _name;

		private string _groupName;

		private string _path;

		private string _manifest;

		public SimpleAssetBundleInfo(string path_, string manifest_)
		{
			_path = path_;
			_manifest = manifest_;
			// name is the last path segment and groupName the last segment of the directory: for
			// "ui/icons/foo" name is "foo" and groupName is "icons".
			_name = Path.GetFileName(_path);
			_groupName = Path.GetDirectoryName(_path);
			_groupName = Path.GetFileName(_groupName);
		}

		public string name
		{
			get
			{
				return _name;
			}
		}

		public string groupName
		{
			get
			{
				return _groupName;
			}
		}

		public string path
		{
			get
			{
				return _path;
			}
		}

		public string manifest
		{
			get
			{
				return _manifest;
			}
		}

		public int version
		{
			get
			{
				return 0;
			}
		}

		public long size
		{
			get
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Decides how a single request or a group is executed; groups hand the same method to each
	/// child, so the choice reaches every request in nested groups.
	/// </summary>
	public abstract class RequestMethod
	{
		public virtual LoadMode loadMode
		{
			get
			{
				return LoadMode.Both;
			}
		}

		public abstract void ExecuteRequestGroup(RequestGroup requestGroup_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null);

		public abstract void ExecuteRequest(Request request_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null);
	}

	public interface IRequest
	{
		void Load(string basePath_, LoadMode loadMode_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_);
		void Execute(RequestMethod method_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_);
		void Cancel();

		string path { get; }

		float ConvertProgress(float pv_);
	}

	/// <summary>
	/// Base for queued loads: _path is relative and combined with a base path at load time, _handle
	/// is kept so Cancel can reach the running load, and _isCancel makes a Load issued after Cancel
	/// complete at once with Cancel.
	/// </summary>
	public abstract class Request : IRequest
	{
		protected string _path;

		protected LoadHandle _handle;

		protected bool _isCancel;

		public string path
		{
			get
			{
				return _path;
			}
		}

		public abstract void Load(string basePath_ = "", LoadMode loadMode_ = LoadMode.Both, OnCompletion<Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null);
		public abstract void Execute(RequestMethod method_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_ = null);
		public abstract void Completion(Result<Object> result, OnCompletion<Object> onCompletion_ = null);

		public virtual float ConvertProgress(float pv_)
		{
			return pv_;
		}

		public abstract void Cancel();
	}

	/// <summary>
	/// Callbacks given to the constructor receive typed results; those passed to Load receive the
	/// untyped Result&lt;Object&gt;, which lets a parent group collect results without knowing T.
	/// </summary>
	public class Request<T> : Request where T : Object
	{
		protected OnCompletion<T> _onCompletion;

		protected OnProgress _onProgress;

		public Request(string path_, OnCompletion<T> onCompletion_ = null, OnProgress onProgress_ = null)
		{
			// A null path is stored as empty so the Path.Combine in Load never receives null.
			_path = path_ == null ? string.Empty : path_;
			_onCompletion = onCompletion_;
			_onProgress = onProgress_;
		}

		/// <summary>
		/// Creates and starts the request in one call; the base path is empty, so name_ is used as
		/// given and results reach only the constructor callbacks.
		/// </summary>
		public static Request<T> LoadRequest(string name_, LoadMode loadMode_, OnCompletion<T> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null)
		{
			Request<T> result = new Request<T>(name_, onCompletion_, onProgress_);
			result.Load(string.Empty, loadMode_, null, null, cacheCategory_);
			return result;
		}

		public static Request<T> LoadRequest(string name_, OnCompletion<T> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null)
		{
			Request<T> result = new Request<T>(name_, onCompletion_, onProgress_);
			result.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
			return result;
		}

		/// <summary>
		/// The typed callback runs first, then the untyped one passed to Load.
		/// </summary>
		public override void Completion(Result<Object> result, OnCompletion<Object> onCompletion_ = null)
		{
			if (_onCompletion != null)
			{
				_onCompletion.Invoke(result.ConvertType<T>());
			}

			if (onCompletion_ != null)
			{
				onCompletion_.Invoke(result);
			}
		}

		protected virtual void Progress(float progress, OnProgress onProgress_ = null)
		{
			if (_onProgress != null)
			{
				_onProgress.Invoke(progress);
			}

			if (onProgress_ != null)
			{
				onProgress_.Invoke(progress);
			}
		}

		public override void Execute(RequestMethod method_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// The method decides how this single request loads; LoadMethod calls back into Load
			// with its stored mode.
			method_.ExecuteRequest(this, basePath_, onCompletion_, onProgress_, cacheCategory_);
		}

		public void Load(LoadMode loadMode_ = LoadMode.Both, OnCompletion<Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null)
		{
			Load(string.Empty, loadMode_, onCompletion_, onProgress_, cacheCategory_);
		}

		public override void Load(string basePath_, LoadMode loadMode_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// Combining here rather than in the constructor lets one request load under different
			// base paths: "dlc" with "ui/icon" gives dlc/ui/icon using the platform separator,
			// while an empty base leaves the path unchanged.
			string path = Path.Combine(basePath_, _path);

			if (_isCancel)
			{
				Completion(Result<Object>.NewWithAsset(path, ResultCode.Cancel), onCompletion_);
				return;
			}

			// Raw progress passes through ConvertProgress before both listeners, so subclasses can
			// remap it; the handle is stored so Cancel can stop the load.
			_handle = LoadAsync<T>(path, loadMode_,
				delegate(Result<T> result)
				{
					Completion(result.ConvertType<Object>(), onCompletion_);
				},
				delegate(float pv)
				{
					Progress(ConvertProgress(pv), onProgress_);
				},
				cacheCategory_);
		}

		public override void Cancel()
		{
			// The flag covers a request not yet started, such as a group child still queued; a
			// running load is cancelled through its handle.
			_isCancel = true;

			if (_handle != null)
			{
				_handle.Cancel();
			}
		}
	}

	/// <summary>
	/// Request whose completion is intercepted: the loaded result goes to a control callback that
	/// may do further work and report extra progress before letting the normal callbacks run.
	/// </summary>
	public class RequestCompletionControl<T> : Request<T> where T : Object
	{
		private OnCompletionControl<T> _onCompletionControl;

		private ConvertProgress _convertProgress;

		private OnProgress _loadOnProgress;

		/// <summary>
		/// onCompletionControl_ is invoked without a null check in Completion, so it must be
		/// supplied.
		/// </summary>
		public RequestCompletionControl(string name_, OnCompletionControl<T> onCompletionControl_, ConvertProgress convertProgress_, OnCompletion<T> onCompletion_ = null, OnProgress onProgress_ = null)
			: base(name_, onCompletion_, onProgress_)
		{
			_onCompletionControl = onCompletionControl_;
			_convertProgress = convertProgress_;
		}

		public override float ConvertProgress(float pv_)
		{
			if (_convertProgress != null)
			{
				return _convertProgress(pv_);
			}

			return base.ConvertProgress(pv_);
		}

		public override void Load(string basePath_, LoadMode loadMode_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// Remembered so progress reported by the control callback after loading reaches the
			// same listener as the load's own progress.
			_loadOnProgress = onProgress_;
			base.Load(basePath_, loadMode_, onCompletion_, onProgress_, cacheCategory_);
		}

		public override void Completion(Result<Object> result, OnCompletion<Object> onCompletion_)
		{
			// The control callback gets the typed result plus two actions: the first reports extra
			// progress, unconverted, to both listeners; the second delivers the final callbacks.
			// Until it calls the second, neither _onCompletion nor a parent group's callback runs,
			// so a group waiting on this child stays incomplete.
			_onCompletionControl(result.ConvertType<T>(),
				delegate(float pv)
				{
					Progress(pv, _loadOnProgress);
				},
				delegate
				{
					// コールバックする
					if (_onCompletion != null)
					{
						// The typed result is rebuilt from the first asset only; further assets in
						// the original array are not carried over.
						_onCompletion(Result<T>.NewWithAsset(result.path, result.code, result.asset as T));
					}

					if (onCompletion_ != null)
					{
						onCompletion_(result);
					}
				});
		}
	}

	/// <summary>
	/// Loads a set of IRequest children with at most _loadCapacity outstanding at once and
	/// completes once with a group Result holding every child's result in child order. The
	/// constructor's basePath_ becomes this group's own relative path, combined under whatever base
	/// path the group is loaded with.
	/// </summary>
	public class RequestGroup : Request<Object>
	{
		/// <summary>
		/// Default method: groups load their children with it, and single requests load with the
		/// stored mode and forward their result.
		/// </summary>
		protected class LoadMethod : RequestMethod
		{
			protected LoadMode _loadMode;

			public LoadMethod(LoadMode loadMode_)
			{
				_loadMode = loadMode_;
			}

			public override void ExecuteRequestGroup(RequestGroup requestGroup_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
			{
				requestGroup_.Load(this, basePath_, onCompletion_, onProgress_, cacheCategory_);
			}

			public override void ExecuteRequest(Request request_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
			{
				request_.Load(basePath_, _loadMode,
					delegate(Result<Object> result)
					{
						if (onCompletion_ != null)
						{
							onCompletion_.Invoke(result);
						}
					},
					onProgress_,
					cacheCategory_);
			}
		}

		/// <summary>
		/// Default number of children allowed in flight at the same time.
		/// </summary>
		private const int LOAD_CAPACITY = 5;

		private IRequest[] _children;

		private int _loadCapacity;

		/// <summary>
		/// _requestCount indexes the next child to start and _loadedCount counts children finished;
		/// their difference is the number in flight.
		/// </summary>
		private int _requestCount;

		private int _loadedCount;

		/// <summary>
		/// Filled by child index as each finishes, so the final result keeps the children's order
		/// regardless of completion order; a non-null slot marks that child done, which Cancel
		/// relies on.
		/// </summary>
		private Result<Object>[] _loadedResults;

		/// <summary>
		/// Sum of each child's progress divided by the child count, so it runs from 0 to 1.
		/// </summary>
		private float _progress;

		/// <summary>
		/// Aggregate outcome, reset to Success on each load and downgraded as children fail.
		/// </summary>
		private ResultCode _resultCode = ResultCode.Success;

		public RequestGroup(IRequest[] requests_, OnCompletion<Object> onCompletion_ = null, OnProgress onProgress_ = null, int capacity_ = LOAD_CAPACITY)
			: base(string.Empty, onCompletion_, onProgress_)
		{
			Init(requests_, capacity_);
		}

		public RequestGroup(IRequest[] requests_, string basePath_ = "", OnCompletion<Object> onCompletion_ = null, OnProgress onProgress_ = null, int capacity_ = LOAD_CAPACITY)
			: base(basePath_, onCompletion_, onProgress_)
		{
			Init(requests_, capacity_);
		}

		/// <summary>
		/// Builds and starts the group in one call with mode Both; the overload further below takes
		/// the mode as a parameter.
		/// </summary>
		public static RequestGroup LoadGroup(IRequest[] requests_, OnCompletion<Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null, int loadCapacity_ = LOAD_CAPACITY)
		{
			RequestGroup requestGroup = new RequestGroup(requests_, string.Empty, onCompletion_, onProgress_, loadCapacity_);

			requestGroup.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
			return requestGroup;
		}

		public static RequestGroup LoadGroup(IRequest[] requests_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_ = null, string cacheCategory_ = null, int loadCapacity_ = LOAD_CAPACITY)
		{
			RequestGroup requestGroup = new RequestGroup(requests_, basePath_, onCompletion_, onProgress_, loadCapacity_);

			requestGroup.Load(string.Empty, LoadMode.Both, null, null, cacheCategory_);
			return requestGroup;
		}

		public static RequestGroup LoadGroup(
			IRequest[] requests_,
			string basePath_ = "",
			LoadMode loadMode_ = LoadMode.Both,
			OnCompletion<Object> onCompletion_ = null,
			OnProgress onProgress_ = null,
			String cacheCategory_ = null,
			int loadCapacity_ = LOAD_CAPACITY)
		{
			RequestGroup requestGroup = new RequestGroup(requests_, basePath_, onCompletion_, onProgress_, loadCapacity_);

			requestGroup.Load(string.Empty, loadMode_, null, null, cacheCategory_);
			return requestGroup;
		}

		private void Init(IRequest[] requests_, int capacity_ = LOAD_CAPACITY)
		{
			_children = requests_;
			_loadCapacity = capacity_;
		}

		public override void Execute(RequestMethod method_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// When this group is itself a child, the parent's method loads it, and the wrapped
			// callback runs this group's own callbacks before passing the result up.
			method_.ExecuteRequestGroup(this, basePath_,
				delegate(Result<Object> result)
				{
					Completion(result, onCompletion_);
				},
				onProgress_,
				cacheCategory_);
		}

		private void WhileTryLoad(RequestMethod method, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// Starts children until TryLoad declines: all started, capacity reached, a null child,
			// or every slot already filled.
			while (TryLoad(method, basePath_, onCompletion_, onProgress_, cacheCategory_))
			{
			}
		}

		private bool TryLoad(RequestMethod method, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// With capacity 5 and 2 finished out of 7 started, 7 - 2 = 5 are in flight, so nothing
			// more starts until a completion frees a slot.
			if (_requestCount >= _children.Length || _requestCount - _loadedCount >= _loadCapacity)
			{
				return false;
			}

			// ロード済みのものを飛ばす
			while (!ReferenceEquals(_loadedResults[_requestCount], null))
			{
				_requestCount++;

				// Reaching the end while skipping means every child already has a result, so the
				// group result is reported from here.
				if (_requestCount == _loadedResults.Length)
				{
					if (onCompletion_ != null)
					{
						onCompletion_.Invoke(Result<Object>.NewWithAssets(basePath_, _resultCode, _loadedResults, true));
					}

					return false;
				}
			}

			// Copied for the closure below, because _requestCount has moved on by the time this
			// child completes.
			int requestCount = _requestCount;
			int childCount = _children.Length;
			IRequest child = _children[_requestCount++];

			if (child == null)
			{
				return false;
			}

			// Last progress value of this child, kept in the closure so its contribution is added
			// as a delta.
			float previousProgress = 0;

			child.Execute(method, basePath_,
				delegate(Result<Object> result)
				{
					_loadedResults[requestCount] = result;
					_loadedCount++;

					// 成功しなかった場合は適切な値を返す
					switch (result.code)
					{
						case ResultCode.Success:
							break;

						case ResultCode.Cancel:
							_resultCode = ResultCode.Cancel;
							break;

						default:
							_resultCode = ResultCode.Error;
							break;
					}

					// The group completes only after every child has reported; otherwise the next
					// batch is started a frame later through the singleton rather than from inside
					// this child's callback.
					if (_loadedCount == childCount)
					{
						if (onCompletion_ != null)
						{
							onCompletion_(Result<Object>.NewWithAssets(basePath_, _resultCode, _loadedResults, true));
						}
					}
					else
					{
						UUExtEventDelegator.DelayActionWithFrameCount(instance, () => this.WhileTryLoad(method, basePath_, onCompletion_, onProgress_, cacheCategory_), 1);
					}
				},
				delegate(float pv)
				{
					// Each child contributes 1/childCount of the total: with 4 children, a child
					// going 0 to 0.5 to 1 adds 0.125 twice, 0.25 in all.
					float delta = (pv - previousProgress) / childCount;
					previousProgress = pv;

					_progress += delta;

					if (onProgress_ != null)
					{
						onProgress_(ConvertProgress(_progress));
					}
				},
				cacheCategory_);

			return true;
		}

		/// <summary>
		/// Entry used by LoadMethod. A null or empty child list completes at once with progress 1
		/// and a Success group result whose assets are null.
		/// </summary>
		private void Load(RequestMethod method_, string basePath_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			if (_children == null || _children.Length == 0)
			{
				if (onProgress_ != null)
					onProgress_(1f);

				if (onCompletion_ != null)
					onCompletion_(Result<Object>.NewWithAssets(basePath_, ResultCode.Success, null, true));

				return;
			}

			// Children resolve under the given base path plus this group's path; counters, results
			// and the aggregate code are reset so the group can be loaded again.
			basePath_ = Path.Combine(basePath_, _path);
			_loadedResults = new Result<Object>[_children.Length];
			_requestCount = 0;
			_loadedCount = 0;
			_progress = 0;
			_resultCode = ResultCode.Success;
			WhileTryLoad(method_, basePath_,
				delegate(Result<Object> result)
				{
					if (onCompletion_ != null)
					{
						onCompletion_(result);
					}
				},
				delegate(float progress)
				{
					if (onProgress_ != null)
					{
						onProgress_(progress);
					}
				},
				cacheCategory_);
		}

		/// <summary>
		/// Cancels only children without a result yet; finished children keep their results.
		/// </summary>
		public override void Cancel()
		{
			for (int i = 0; i < _children.Length; i++)
			{
				if (_loadedResults[i] == null)
				{
					_children[i].Cancel();
				}
			}
		}

		/// <summary>
		/// Debug listing with one line per leaf request: its path and the runtime type name of its
		/// stored result, or &lt;null&gt;; nested groups are expanded recursively.
		/// </summary>
		public string GetRequestsStatus()
		{
			int i = 0;
			string complog = string.Empty;

			foreach (IRequest request in _children)
			{
				RequestGroup group = request as RequestGroup;
				if (group != null)
				{
					complog += group.GetRequestsStatus();
				}
				else
				{
					if (_loadedResults != null && _loadedResults[i] != null)
					{
						complog += string.Format("\"{0}\" = <{1}>\n", request.path, _loadedResults[i].GetType().Name);
					}
					else
					{
						complog += string.Format("\"{0}\" = <null>\n", request.path);
					}
				}

				i++;
			}

			return complog;
		}

		/// <summary>
		/// Every mode is routed to LoadDefault, and the mode travels inside the LoadMethod to each
		/// leaf request.
		/// </summary>
		public override void Load(string basePath_ = "", LoadMode loadMode_ = LoadMode.Both, OnCompletion<Object> onCompletion_ = null, OnProgress onProgress_ = null, string cacheCategory_ = null)
		{
			switch (loadMode_)
			{
				case LoadMode.Both:
					LoadDefault(basePath_, loadMode_, onCompletion_, onProgress_, cacheCategory_);
					break;

				default:
					LoadDefault(basePath_, loadMode_, onCompletion_, onProgress_, cacheCategory_);
					break;
			}
		}

		private void LoadDefault(string basePath_, LoadMode loadMode_, OnCompletion<Object> onCompletion_, OnProgress onProgress_, string cacheCategory_)
		{
			// Results and progress go through Completion and Progress so both the constructor
			// callbacks and the ones passed to Load are called.
			LoadMethod loadMethod = new LoadMethod(loadMode_);
			loadMethod.ExecuteRequestGroup(this, basePath_,
				delegate(Result<Object> result)
				{
					Completion(result, onCompletion_);
				},
				delegate(float pv)
				{
					Progress(pv, onProgress_);
				},
				cacheCategory_);
		}
	}

	/// <summary>
	/// finishAction ends the failing load with the error code; retryAction restarts the failing
	/// step and may be null when no retry is offered.
	/// </summary>
	public delegate void OnError(ResultCode code, string message, Action finishAction, Action retryAction);

	public static event OnError onError;

	public delegate void GetAssetBundleInfoListDelegate(List<string> paths, Action<AssetBundleInfos> completion);

	public delegate void GetAssetBundleInfoDelegate(string path, Action<IAssetBundleInfo> completion);

	/// <summary>
	/// Seconds without progress before a download reports TimeOut.
	/// </summary>
	private const double TimeOutTime = 30;

	/// <summary>
	/// Automatic retries after a CRC mismatch before the error is raised through onError.
	/// </summary>
	private const int RetryMaxCountForCRCMismatch = 5;

	private const string LogHeader = "[UUResources] ";

	private static UUResources s_instance;

	/// <summary>
	/// Shared by every load. Keys are Resources paths, asset bundle names, or pack names and paths,
	/// and an entry may be a finished cache or an in-flight marker; entries are inserted before
	/// loading begins so parallel requests for the same key wait on it.
	/// </summary>
	private static Dictionary<string, AssetCache> s_assetCaches = new Dictionary<string, AssetCache>();

	private static GetAssetBundleInfoListDelegate s_getAssetBundleInfoList;

	private static GetAssetBundleInfoDelegate s_getAssetBundleInfo;

	/// <summary>
	/// Created on first use as a GameObject named "uu_resources"; the polling loops and delayed
	/// actions in this class run on it.
	/// </summary>
	private static UUResources instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("uu_resources");
				s_instance = go.AddComponent<UUResources>();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Logs, then forwards to subscribers. The failing load finishes only when a subscriber calls
	/// finishAction or retryAction; with no subscriber neither is invoked.
	/// </summary>
	private static void InvokeOnError(ResultCode code, string message, Action finishAction, Action retryAction)
	{
		UUDebug.LogErrorFormat(LogHeader + message);

		if (onError != null)
		{
			onError(code, message, finishAction, retryAction);
		}
	}

	/// <summary>
	/// Keeps the first instance across scene loads and destroys any duplicate GameObject, so
	/// s_instance stays unique.
	/// </summary>
	private void Awake()
	{
		if (s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private static void LogDetail(UUDebug.LogType logType, string message)
	{
	}

	private static void LogDetailFormat(UUDebug.LogType logType, string format, params object[] args)
	{
	}

	/// <summary>
	/// Hands func to UUExtEventDelegator.Loop on the singleton; every func in this class returns
	/// true to be polled again and false once it has finished.
	/// </summary>
	private static void _Loop(Func<bool> func)
	{
		UUExtEventDelegator.Loop(instance, func, true);
	}

	/// <summary>
	/// Within one poll, calls func repeatedly until timeSpan of real time has passed, by default
	/// 1/30 s or about 33 ms, or func returns false; chunked work such as file reads and pack
	/// expansion uses this to do more per frame.
	/// </summary>
	private static void _LoopWithTimeSpan(Func<bool> func, float timeSpan = 1f / 30)
	{
		_Loop(
			() =>
			{
				float tss = Time.realtimeSinceStartup;
				while (Time.realtimeSinceStartup - tss < timeSpan)
				{
					if (!func())
					{
						return false;
					}
				}

				return true;
			});
	}

	/// <summary>
	/// With frame = 1 the first poll only decrements the counter and the second runs the action;
	/// used to move callbacks out of the current call stack.
	/// </summary>
	private static void _DelayActionWithFrameCount(Action action, int frame = 1)
	{
		_Loop(
			() =>
			{
				if (frame > 0)
				{
					--frame;
					return true;
				}

				action();
				return false;
			});
	}

	public static double GetTimeSinceStartup()
	{
		return Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Synchronous Resources.Load with no caching; the result code follows from whether an asset
	/// came back.
	/// </summary>
	public static void Load(Type systemType, string path, OnCompletion<Object> completion)
	{
		Object o = Resources.Load(path, systemType);
		completion(Result<Object>.NewWithAsset(path, o));
	}

	/// <summary>
	/// Asynchronous Resources load backed by s_assetCaches while playing. A cache hit reports
	/// progress 1 and completes synchronously; otherwise the ResourceRequest is polled.
	/// </summary>
	private static void LoadResourceAsync(UUIAsyncHandle handle, Type systemType, string path, OnCompletion<Object> completion, OnProgress progress = null, string cacheCategory = null)
	{
		AssetCache cache;
		if (Application.isPlaying && s_assetCaches.TryGetValue(path, out cache))
		{
			if (progress != null)
			{
				progress(1f);
			}

			if (completion != null)
			{
				completion(Result<Object>.NewWithAsset(path, cache.asset));
			}

			return;
		}

		ResourceRequest request = Resources.LoadAsync(path, systemType);

		_Loop(
			() =>
			{
				// Any of the three signals ends polling; a missing asset completes immediately
				// with Error, while a found one is cached first and delivered through
				// _DelayActionWithFrameCount.
				if (request.isDone || request.progress >= 1 || request.asset != null)
				{
					if (request.asset != null)
					{
						if (progress != null)
						{
							progress(1f);
						}

						if (Application.isPlaying)
						{
							// An entry cached for the same path while this load was running is replaced.
							// Concurrent loads of one path are not merged here.
							s_assetCaches[path] = new ResourcesAssetCache(request.asset, cacheCategory);
						}

						_DelayActionWithFrameCount(() => completion(Result<Object>.NewWithAsset(path, request.asset)));
					}
					else
					{
						completion(Result<Object>.NewWithAsset(path, null));
					}

					return false;
				}

				if (progress != null)
				{
					progress(request.progress);
				}

				return true;
			});
	}

	public static void Load<T>(string path, OnCompletion<T> completion) where T : Object
	{
		Load(typeof(T), path,
			result =>
			{
				completion(Result<T>.NewWithAsset(path, result.asset as T));
			});
	}

	/// <summary>
	/// Main entry: picks a source from the mode and returns a new handle at once, with results
	/// arriving later through completion.
	/// </summary>
	public static LoadHandle LoadAsync<T>(string path, LoadMode mode, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null) where T : Object
	{
		UUSetting setting = UUSetting.instance;

		if (setting != null && setting.assetBundleSetting.enabledForcedUseCategories)
		{
			// A path's category is its directory: "chara/c001" has category "chara". Listed
			// categories are loaded from asset bundles whatever mode was requested.
			string category = Path.GetDirectoryName(path);
			if (setting.assetBundleSetting.forcedUseCategories.Contains(category))
			{
				mode = LoadMode.AssetBundles;
			}
		}

		LoadHandle handle = LoadHandle.New();

		switch (mode)
		{
			case LoadMode.AssetBundles:
				LoadAssetBundle<T>(handle, path, completion, progress, cacheCategory);
				break;

			case LoadMode.Resources:
				LoadResourceAsync<T>(handle, path, completion, progress, cacheCategory);
				break;

			case LoadMode.Both:
				// Only paths that start with "http" are downloaded directly; other paths try
				// Resources first.
				if (path.IndexOf("http") == 0)
				{
					Download(handle, path,
						delegate(ResultCode code, WWW www)
						{
							if (www != null)
							{
								// Exact type match: T must be Texture or AudioClip itself; any
								// other T, subclasses included, completes with Error.
								if (typeof(T) == typeof(Texture))
								{
									completion(Result<T>.NewWithAsset(path, code, www.texture as T));
								}
								else if (typeof(T) == typeof(AudioClip))
								{
									completion(Result<T>.NewWithAsset(path, code, www.audioClip as T));
								}
								else
								{
									completion(Result<T>.NewWithAsset(path, ResultCode.Error));
								}
							}
							else
							{
								completion(Result<T>.NewWithAsset(path, code));
							}
						}, progress);
				}
				else
				{
					// A null Resources result falls back to the asset bundle loader with the same
					// handle and callbacks, so listeners may see progress from both attempts.
					LoadResourceAsync<T>(handle, path,
						delegate(Result<T> result)
						{
							if (result.asset != null)
							{
								completion(result);
							}
							else
							{
								LoadAssetBundle<T>(handle, path, completion, progress, cacheCategory);
							}
						},
						progress,
						cacheCategory);
				}
				break;

			default:
				break;
		}

		return handle;
	}

	public static void LoadResourceAsync<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null) where T : Object
	{
		LoadResourceAsync(handle, typeof(T), path,
			result =>
			{
				completion(Result<T>.NewWithAsset(path, result.asset as T));
			},
			progress,
			cacheCategory);
	}

	/// <summary>
	/// Reads a whole file in 1 MiB chunks spread over polls and hands back the bytes; a file that
	/// cannot be opened completes with Error immediately.
	/// </summary>
	public static void LoadAsync(string path, Action<ResultCode, byte[]> completion, OnProgress progress = null)
	{
		FileStream fs;
		try
		{
			fs = new FileStream(path, FileMode.Open);
		}
		catch (Exception)
		{
			completion(ResultCode.Error, null);
			return;
		}

		BinaryReader sr = new BinaryReader(fs);
		byte[] bytes = new byte[fs.Length];
		int readByte = 0;

		_LoopWithTimeSpan(
			() =>
			{
				if (progress != null)
				{
					progress((float)fs.Position / fs.Length);
				}

				// Finishes when the stream position reaches its length; an empty file completes on
				// the first poll with an empty array.
				if (fs.Position >= fs.Length)
				{
					if (sr != null)
					{
						sr.Close();
					}

					if (fs != null)
					{
						fs.Dispose();
					}

					completion(ResultCode.Success, bytes);
					return false;
				}

				try
				{
					const int ReadBytes = 1024 * 1024 * 1;

					int readSize = ReadBytes;
					// A 2.5 MiB file is read as 1, 1 and 0.5 MiB; the last read is clipped to the
					// bytes remaining in the buffer.
					if (readByte + readSize > bytes.Length)
					{
						// バッファオーバー防止
						readSize = bytes.Length - readByte;
					}

					int rb = sr.Read(bytes, readByte, readSize);
					readByte += rb;
				}
				catch (System.Exception e)
				{
					UnityEngine.Debug.LogErrorFormat("[UUResources] LoadAsync : Error \"{0}\"", e.Message);

					if (sr != null)
					{
						sr.Close();
					}

					if (fs != null)
					{
						fs.Dispose();
					}

					completion(ResultCode.Error, null);
					return false;
				}

				return true;
			});
	}

	/// <summary>
	/// Downloads path with WWW, checking cancellation first, then the inactivity timeout, then
	/// completion on each poll. The WWW is disposed right after completion returns, so callbacks
	/// must read texture, audioClip, text or bytes before returning.
	/// </summary>
	private static void Download(UUIAsyncHandle handle, string path, Action<ResultCode, WWW> completion, OnProgress progress = null)
	{
		if (progress != null)
		{
			progress(0f);
		}

		double endTime = GetTimeSinceStartup() + TimeOutTime;
		float pv = 0;

		WWW www = new WWW(path);

		_Loop(
			() =>
			{
				if (handle.isCancel)
				{
					www.Dispose();

					LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Cancel \"{0}\"", path);

					if (completion != null)
					{
						completion(ResultCode.Cancel, null);
					}

					return false;
				}

				// The deadline moves 30 s ahead whenever progress rises, so a slow download that
				// keeps moving never times out, while 30 s without progress does.
				if (www.progress > pv)
				{
					pv = www.progress;
					endTime = GetTimeSinceStartup() + TimeOutTime;
				}

				if (GetTimeSinceStartup() > endTime)
				{
					LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] Download : TimeOut \"{0}\"", path);

					if (completion != null)
					{
						completion(ResultCode.TimeOut, null);
					}

					www.Dispose();
					return false;
				}

				if (www.isDone)
				{
					if (www.error == null)
					{
						if (progress != null)
						{
							progress(1f);
						}

						LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Success \"{0}\"", path);

						if (completion != null)
							completion(ResultCode.Success, www);
					}
					else
					{
						if (progress != null)
						{
							progress(www.progress);
						}

						LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : Error \"{0}\"", path);

						if (completion != null)
						{
							completion(ResultCode.Error, null);
						}
					}

					www.Dispose();
					return false;
				}

				if (progress != null)
				{
					progress(www.progress);
				}

				return true;
			});
	}

	/// <summary>
	/// Same polling as the WWW overload, but on success the body's CRC32 is compared with crc and
	/// only matching bytes are delivered; a mismatch completes with CRCMismatch so callers can
	/// retry.
	/// </summary>
	private static void Download(UUIAsyncHandle handle, string path, uint crc, Action<ResultCode, byte[]> completion, OnProgress progress = null)
	{
		if (progress != null)
		{
			progress(0f);
		}

		double endTime = GetTimeSinceStartup() + TimeOutTime;
		float pv = 0;

		WWW www = new WWW(path);

		_Loop(
			() =>
			{
				if (handle.isCancel)
				{
					www.Dispose();

					LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Cancel \"{0}\"", path);

					if (completion != null)
					{
						completion(ResultCode.Cancel, null);
					}

					return false;
				}

				if (www.progress > pv)
				{
					pv = www.progress;
					endTime = GetTimeSinceStartup() + TimeOutTime;
				}

				if (GetTimeSinceStartup() > endTime)
				{
					LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] Download : TimeOut \"{0}\"", path);

					if (completion != null)
					{
						completion(ResultCode.TimeOut, null);
					}

					www.Dispose();
					return false;
				}

				if (www.isDone)
				{
					if (www.error == null)
					{
						Ionic.Crc.CRC32 crc32 = new Ionic.Crc.CRC32();
						uint crc32Value = (uint)crc32.GetCrc32(new MemoryStream(www.bytes));

						if (crc32Value == crc)
						{
							if (progress != null)
							{
								progress(1f);
							}

							LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] Download : Success \"{0}\"", path);

							if (completion != null)
								completion(ResultCode.Success, www.bytes);
						}
						else
						{
							if (progress != null)
							{
								progress(www.progress);
							}

							LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : CRC Mismatch \"{0}\"", path);

							if (completion != null)
							{
								completion(ResultCode.CRCMismatch, null);
							}
						}
					}
					else
					{
						if (progress != null)
						{
							progress(www.progress);
						}

						LogDetailFormat(UUDebug.LogType.Error, "[UUResources] Download : Error \"{0}\"", path);

						if (completion != null)
						{
							completion(ResultCode.Error, null);
						}
					}

					www.Dispose();

					return false;
				}

				if (progress != null)
				{
					progress(www.progress);
				}

				return true;
			});
	}

	/// <summary>
	/// Moves entries with a matching category out of the shared dictionary without unloading them,
	/// so the caller takes ownership; a null category matches only entries cached with a null
	/// category.
	/// </summary>
	public static Dictionary<string, AssetCache> ExtractionAssetBundleCaches(string category = null)
	{
		Dictionary<string, AssetCache> result = new Dictionary<string, AssetCache>();

		foreach (KeyValuePair<string, AssetCache> pair in s_assetCaches)
		{
			if (pair.Value.cacheCategory == category)
			{
				result.Add(pair.Key, pair.Value);
			}
		}

		// キャッシュしたアセットバンドルを辞書から削除
		foreach (KeyValuePair<string, AssetCache> pair in result)
		{
			s_assetCaches.Remove(pair.Key);
		}

		return result;
	}

	/// <summary>
	/// Finds the first entry whose asset is this object and removes it; returning inside the loop
	/// keeps the enumeration from continuing after the dictionary changed.
	/// </summary>
	public static AssetCache ExtractionAssetBundleCache(Object asset)
	{
		if (asset != null)
		{
			foreach (KeyValuePair<string, AssetCache> pair in s_assetCaches)
			{
				if (pair.Value.asset == asset)
				{
					// キャッシュしたアセットバンドルを辞書から削除
					s_assetCaches.Remove(pair.Key);
					return pair.Value;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Re-adds an extracted entry keyed by its bundle's name; entries without a bundle are ignored,
	/// and Dictionary.Add throws if that name is already cached.
	/// </summary>
	public static void InjectionAssetBundleCache(AssetCache assetCache)
	{
		if (assetCache != null && assetCache.assetBundle != null)
		{
			s_assetCaches.Add(assetCache.assetBundle.name, assetCache);
		}
	}

	/// <summary>
	/// Unloads and removes matching entries; keys are collected first because a Dictionary cannot
	/// be modified while it is being enumerated.
	/// </summary>
	private static void RemoveAssetBundleCaches(Dictionary<string, AssetCache> caches, string category = null)
	{
		List<string> removeList = new List<string>();

		foreach (KeyValuePair<string, AssetCache> pair in caches)
		{
			if (pair.Value.cacheCategory == category)
			{
				pair.Value.Unload();
				removeList.Add(pair.Key);
			}
		}

		// アンロードしたアセットバンドルを辞書から削除
		foreach (string key in removeList)
		{
			caches.Remove(key);
		}
	}

	public static void RemoveAssetBundleCaches(string category = null)
	{
		RemoveAssetBundleCaches(s_assetCaches, category);
	}

	/// <summary>
	/// Unloads every entry, then swaps in a new dictionary instead of removing entries during
	/// enumeration.
	/// </summary>
	public static void CleanupAssetBundleCaches()
	{
		foreach (KeyValuePair<string, AssetCache> pair in s_assetCaches)
		{
			pair.Value.Unload();
		}

		s_assetCaches = new Dictionary<string, AssetCache>();
	}

	/// <summary>
	/// Loads through Unity's versioned WWW cache keyed by manifest version and CRC, storing the
	/// bundle under its bundle name on success. Unlike Download, the 30 s deadline is set once and
	/// not extended by progress.
	/// </summary>
	private static void LoadFromCacheOrDownload(string path, AssetBundleManifestData manifestData, Action<ResultCode, AssetBundle> completion, OnProgress progress = null, string cacheCategory = null)
	{
		AssetCache cache;
		if (s_assetCaches.TryGetValue(manifestData.assetBundleName, out cache))
		{
			if (progress != null)
			{
				progress(1f);
			}

			if (completion != null)
			{
				completion(ResultCode.Success, cache.assetBundle);
			}

			return;
		}

		if (progress != null)
		{
			progress(0f);
		}

		double endTime = GetTimeSinceStartup() + TimeOutTime;
		WWW www = WWW.LoadFromCacheOrDownload(path, manifestData.version, manifestData.crc);

		_Loop(
			() =>
			{
				if (GetTimeSinceStartup() > endTime)
				{
					if (completion != null)
					{
						completion(ResultCode.TimeOut, null);
					}

					www.Dispose();
					return false;
				}

				if (www.isDone)
				{
					if (www.error == null)
					{
						cache = new AssetBundleCache(path, manifestData, www.assetBundle, cacheCategory);
						s_assetCaches.Add(manifestData.assetBundleName, cache);

						if (progress != null)
						{
							progress(1f);
						}

						if (completion != null)
						{
							completion(ResultCode.Success, www.assetBundle);
						}
					}
					else
					{
						ResultCode resultCode = ResultCode.Error;

						// Unity's error text is searched for "CRC Mismatch" to report CRCMismatch
						// instead of a generic Error.
						if (www.error.IndexOf("CRC Mismatch") >= 0)
						{
							resultCode = ResultCode.CRCMismatch;
						}

						if (progress != null)
						{
							progress(www.progress);
						}

						if (completion != null)
						{
							completion(resultCode, null);
						}

						UnityEngine.Debug.LogErrorFormat("[UUResources] LoadFromCacheOrDownload : error \"{0}\"", www.error);
					}

					www.Dispose();
					return false;
				}

				if (progress != null)
				{
					progress(www.progress);
				}

				return true;
			});
	}

	private static void LoadAssetBundle<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null) where T : Object
	{
		DoLoadAssetBundle(handle, path, completion, progress, cacheCategory, 0);
	}

	/// <summary>
	/// Resolves the bundle's info through GetManifest and then loads by that info. CRC mismatches
	/// retry up to RetryMaxCountForCRCMismatch times one delay apart; the Retry action given to
	/// onError restarts with retryCount 0.
	/// </summary>
	private static void DoLoadAssetBundle<T>(UUIAsyncHandle handle, string path, OnCompletion<T> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0) where T : Object
	{
		// マニフェストDL
		GetManifest(handle, path,
			(code, info) =>
			{
				Action<string> errorFatal = message =>
				{
					InvokeOnError(code, message,
						// Finish
						() =>
						{
							if (completion != null)
							{
								completion(Result<T>.NewWithAsset(path, code));
							}
						},
						// Retry
						() =>
						{
							DoLoadAssetBundle(handle, path, completion, progress, cacheCategory);
						});
				};

				switch (code)
				{
					case ResultCode.Success:
						LoadAssetBundleWithInfo(handle, info,
							(Result<Object> result) =>
							{
								completion(Result<T>.NewWithAsset(result.path, result.code, result.asset as T));
							},
							progress,
							cacheCategory);
						break;

					case ResultCode.Cancel:
						if (completion != null)
						{
							completion(Result<T>.NewWithAsset(path, code));
						}
						break;

					case ResultCode.CRCMismatch:
						if (retryCount < RetryMaxCountForCRCMismatch)
						{
							_DelayActionWithFrameCount(() => DoLoadAssetBundle(handle, path, completion, progress, cacheCategory, retryCount + 1));
						}
						else
						{
							errorFatal(string.Format("LoadManifest CRC Mismatch \"{0}\"", path));
						}
						break;

					case ResultCode.TimeOut:
						errorFatal(string.Format("LoadManifest TimeOut \"{0}\"", path));
						break;

					case ResultCode.Error:
						errorFatal(string.Format("LoadManifest Error \"{0}\"", path));
						break;
				}
			});
	}

	/// <summary>
	/// Maps the info to its storage path and decodes the manifest carried as a Base64 string in
	/// info.manifest.
	/// </summary>
	private static void LoadAssetBundleWithInfoFromStorage(UUIAsyncHandle handle, IAssetBundleInfo info, OnCompletion<Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
	{
		// ストレージから探索
		string path = GetAssetBundleStoragePath(info.groupName, info.name);
		AssetBundleManifestData manifestData = PRITALIX.AssetBundle.ManifestData.NewWithBase64String<AssetBundleManifestData>(info.manifest);

		LoadAssetBundleWithInfoFromStorage(handle, info, path, manifestData, completion, progress, cacheCategory, retryCount);
	}

	/// <summary>
	/// Loads a bundle file from persistent storage; when the file is missing, it downloads and
	/// expands the pack named by info.path and tries again. Pack work fills 0 to 0.9 of the
	/// reported progress and the final file load 0.9 to 1.
	/// </summary>
	private static void LoadAssetBundleWithInfoFromStorage(UUIAsyncHandle handle, IAssetBundleInfo info, string storagePath, AssetBundleManifestData manifestData, OnCompletion<Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
	{
		if (File.Exists(storagePath))
		{
			// ロード
			LoadAssetBundle(handle, "file://" + storagePath, manifestData,
				delegate(Result<Object> result)
				{
					switch (result.code)
					{
						case ResultCode.LoadAssetBundleFromFileError:
							// A bundle that fails to load from file is deleted and retried, at
							// most three times; with the file gone, the retry takes the pack
							// branch and fetches it again.
							if (retryCount < 3)
							{
								_DelayActionWithFrameCount(() =>
									{
										// 壊れているので削除する
										LogDetailFormat(
											UUDebug.LogType.Warning,
											"[UUResources] LoadAssetBundleWithInfo : Delete \"{0}\"",
											storagePath);
										try
										{
											File.Delete(storagePath);
										}
										catch (Exception e)
										{
											LogDetailFormat(
												UUDebug.LogType.Error,
												"[UUResources] LoadAssetBundleWithInfo : Error Delete \"{0}\"", e.Message);
										}
										_DelayActionWithFrameCount(() => LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, progress, cacheCategory, retryCount + 1));
									},
									1);
							}
							else
							{
								completion(result);
							}
							break;

						case ResultCode.CacheError:
							// CacheError comes from waiting on another request's failed load of
							// the same bundle; that request removed its entry, so retrying a frame
							// later starts a fresh load.
							if (retryCount < 3)
							{
								_DelayActionWithFrameCount(() => LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, progress, cacheCategory, retryCount + 1), 1);
							}
							else
							{
								completion(result);
							}
							break;

						case ResultCode.Success:
						default:
							completion(result);
							break;
					}
				},
				progress,
				cacheCategory);
		}
		else
		{
			// パックからの検索
			AssetCache cache;
			string packName = info.path;
			// Pack entries are keyed by info.path. A finished entry while the file is still absent
			// is dropped so the pack is fetched again below.
			if (s_assetCaches.TryGetValue(packName, out cache))
			{
				if (cache.isLoaded == true)
				{
					// 展開が失敗しているのでキャッシュはリムーブ
					s_assetCaches.Remove(packName);
				}
				else
				{
					// 展開待ち
					_Loop(
						() =>
						{
							if (!cache.isLoaded)
							{
								if (progress != null)
								{
									progress(cache.progress * 0.9f);
								}

								return true;
							}

							if (cache.resultCode == ResultCode.Success)
							{
								// 最終検査
								if (File.Exists(storagePath))
								{
									// Final-load progress maps to 0.9 + pv * 0.1, so pv 0.5
									// reports 0.95.
									_DelayActionWithFrameCount(() => LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, pv => { if (progress != null) { progress(0.9f + pv * (1f - 0.9f)); } }, cacheCategory, retryCount));
								}
								else
								{
									completion(Result<Object>.NewWithAsset(storagePath, ResultCode.Error));
								}
							}
							else
							{
								completion(Result<Object>.NewWithAsset(storagePath, cache.resultCode));
							}

							return false;
						});

					return;
				}
			}

			// Marker inserted before the manifest request so parallel loads of bundles from the
			// same pack wait on this one instead of downloading it again.
			cache = new AssetBundlePackCache(cacheCategory);
			s_assetCaches.Add(packName, cache);

			// The pack's manifest is looked up under groupName combined with the pack path.
			GetManifest(handle, Path.Combine(info.groupName, info.path),
				(code, packInfo) =>
				{
					if (code != ResultCode.Success)
					{
						completion(Result<Object>.NewWithAsset(storagePath, code));
						return;
					}

					LoadAssetBundlePack(handle, packInfo,
						packResultCode =>
						{
							cache.progress = 1f;
							// Setting resultCode releases other requests polling this entry, so
							// progress is set to 1 first.
							cache.resultCode = packResultCode;

							switch (packResultCode)
							{
								case ResultCode.Success:
									// 最終検査
									if (File.Exists(storagePath))
									{
										_DelayActionWithFrameCount(() => LoadAssetBundleWithInfoFromStorage(handle, info, storagePath, manifestData, completion, pv => { if (progress != null) { progress(0.9f + pv * (1f - 0.9f)); } }, cacheCategory, retryCount));
									}
									else
									{
										// Failure or a still-missing file removes the marker so a
										// later request can fetch the pack again; on success it
										// stays, and requests that find the file skip the pack
										// branch.
										s_assetCaches.Remove(packName);
										completion(Result<Object>.NewWithAsset(storagePath, ResultCode.Error));
									}
									break;

								default:
									s_assetCaches.Remove(packName);
									completion(Result<Object>.NewWithAsset(storagePath, packResultCode));
									break;
							}
						},
						pv =>
						{
							cache.progress = pv;
							if (progress != null)
							{
								progress(pv * 0.9f);
							}
						},
						false);
				},
				0);
		}
	}

	/// <summary>
	/// Dispatches on the info's name: anything without the ".uupk" extension is a single bundle
	/// loaded from storage, while a ".uupk" is a pack downloaded and expanded, completing with only
	/// a code and no asset.
	/// </summary>
	private static void LoadAssetBundleWithInfo(UUIAsyncHandle handle, IAssetBundleInfo info, OnCompletion<Object> completion, OnProgress progress = null, string cacheCategory = null, int retryCount = 0)
	{
		LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundleWithInfo : Start package=\"{0}\" asset=\"{1}\"", info.path, Path.Combine(info.groupName, info.name));

		string extension = Path.GetExtension(info.name);
		if (extension != ".uupk")
		{
			LoadAssetBundleWithInfoFromStorage(handle, info, completion, progress, cacheCategory, retryCount);
		}
		else
		{
			// パックをロード
			AssetCache cache;
			// Pack already requested: poll its marker and report its code once it finishes; a
			// successful marker stays cached, so later requests for the same pack complete with
			// Success without downloading.
			if (s_assetCaches.TryGetValue(info.name, out cache))
			{
				// ロードを監視
				_Loop(
					() =>
					{
						if (cache.isLoaded == false)
						{
							if (progress != null)
							{
								progress(cache.progress);
							}

							return true;
						}

						_DelayActionWithFrameCount(() => completion(Result<Object>.NewWithAsset(info.path, cache.resultCode)));
						return false;
					});

				return;
			}

			cache = new AssetBundlePackCache(cacheCategory);
			s_assetCaches.Add(info.name, cache);

			LoadAssetBundlePack(handle, info,
				packResultCode =>
				{
					cache.progress = 1f;
					cache.resultCode = packResultCode;

					switch (packResultCode)
					{
						case ResultCode.Success:
							completion(Result<Object>.NewWithAsset(info.path, ResultCode.Success));
							break;

						default:
							s_assetCaches.Remove(info.name);
							completion(Result<Object>.NewWithAsset(info.path, packResultCode));
							break;
					}
				},
				pv =>
				{
					cache.progress = pv;
					if (progress != null)
					{
						progress(pv);
					}
				},
				false);
		}
	}

	public static string GetAssetBundleStoragePath(string path)
	{
		return GetAssetBundleStoragePath(Path.GetDirectoryName(path), Path.GetFileName(path));
	}

	public static string GetAssetBundleNamePath(string name)
	{
		return Path.Combine(GetAssetBundleNameDirectory(name), name);
	}

	/// <summary>
	/// Two-level directory from the first two characters: "abcd" gives a/b with the platform
	/// separator; names shorter than two characters make Substring throw.
	/// </summary>
	public static string GetAssetBundleNameDirectory(string name)
	{
		return Path.Combine(name.Substring(0, 1), name.Substring(1, 1));
	}

	/// <summary>
	/// Strips every extension, builds the persistent file path from the bare name through
	/// FileUtility, then re-appends the extensions in their original order and nests the file under
	/// its two-character directory.
	/// </summary>
	public static string GetAssetBundleStoragePath(string groupName, string name)
	{
		List<string> extensions = new List<string>();

		while (true)
		{
			// 拡張子が２つあるアセットバンドルは末尾の拡張子を外してキャッシュファイルを保存する
			// 末尾の拡張子をすべて外す
			string extension = Path.GetExtension(name);
			if (string.IsNullOrEmpty(extension))
			{
				break;
			}

			extensions.Add(extension);
			name = Path.GetFileNameWithoutExtension(name);
		}

		string path = FileUtility.GetPersistentFilePath(Path.Combine(DeviceInfo.assetBundleDirectory, groupName), name, Config.EncryptStorage);

		string directory = Path.GetDirectoryName(path);
		string file = Path.GetFileName(path);
		// extensions holds them last-first, ".uupk" before ".unity3d" for "x.unity3d.uupk", so
		// iterating backwards restores the original order.
		for (int i = extensions.Count - 1; i >= 0; i--)
		{
			file += extensions[i];
		}

		return Path.Combine(directory, GetAssetBundleNamePath(file));
	}

	/// <summary>
	/// The version file uses the same path scheme with ".ver" appended to the name.
	/// </summary>
	public static string GetAssetBundleVersionStoragePath(string groupName, string name)
	{
		return GetAssetBundleStoragePath(groupName, name + ".ver");
	}

	public static string GetAssetBundleVersionStoragePath(IAssetBundleInfo info)
	{
		return GetAssetBundleVersionStoragePath(info.groupName, info.name);
	}

	public static int ReadAssetBundleVersion(string groupName, string name)
	{
		return ReadAssetBundleVersion(GetAssetBundleVersionStoragePath(groupName, name));
	}

	/// <summary>
	/// Returns -1 when the file cannot be read; unparseable content yields 0 because int.TryParse
	/// sets its out value to 0 on failure.
	/// </summary>
	public static int ReadAssetBundleVersion(string path)
	{
		int version = -1;
		string readString;

		if (FileUtility.ReadString(path, out readString, Config.EncryptStorage))
		{
			int.TryParse(readString, out version);
		}

		return version;
	}

	/// <summary>
	/// Downloads a pack with a CRC check, verifies free storage, expands it in time slices and
	/// records its version. Progress runs 0 to 0.5 for the download and 0.5 to 1 for expansion.
	/// </summary>
	private static void LoadAssetBundlePack(UUIAsyncHandle handle, IAssetBundleInfo info, Action<ResultCode> completion, OnProgress progress, bool versionCheck, int retryCount = 0)
	{
		// The pack's CRC comes from the Base64 manifest in info.manifest.
		AssetBundlePack prefix = AssetBundlePack.NewWithBase64String(info.manifest);
		string versionPath = GetAssetBundleVersionStoragePath(info);
		int currentVersion = ReadAssetBundleVersion(versionPath);

		// とりあえずバージョンに問題があった場合プログレスなどだけ返しておく
		if (versionCheck && info.version <= currentVersion)
		{
			LogDetailFormat(UUDebug.LogType.Warning, "[UUResources] LoadAssetBundlePack : Low version request. \"{0}\"", info.path);

			// With versionCheck set and a stored version at least as new, nothing is downloaded;
			// progress 1 and then Success are reported on later polls.
			_DelayActionWithFrameCount(
				() =>
				{
					progress(1f);

					_DelayActionWithFrameCount(
						() =>
							completion(ResultCode.Success),
						1);
				},
				1);

			return;
		}

		LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundlePack : Start \"{0}\"", info.path);

		Download(handle, info.path, prefix.crc,
			(code, bytes) =>
			{
				if (bytes != null)
				{
					UInt64 freeSpace = DeviceInfo.availableStorage;
					UInt64 fileSpace = (UInt64)bytes.Length;
					const UInt64 MegaByte = 1024 * 1024;
					// Requires the pack size plus 100 MiB free: a 20 MiB pack needs more than 120
					// MiB available, and an exact match counts as a shortage.
					UInt64 needSpace = fileSpace + MegaByte * 100; // 100M余力があるか

					if (needSpace >= freeSpace)
					{
						// Retry is null here, so a subscriber can only finish the load with
						// StorageShortage.
						InvokeOnError(ResultCode.StorageShortage, string.Format("DownloadPack StorageShortage \"{0}\"", info.path),
							// Finish
							() =>
							{
								if (completion != null)
								{
									completion(ResultCode.StorageShortage);
								}
							},
							null);

						return;
					}

					LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Start \"{0}\"", info.path);

					// The expansion routine is polled in 1/30 s time slices until it returns
					// false.
					_LoopWithTimeSpan(
						AssetBundlePack.GetExpansionProc(handle, info, bytes,
							(expansionCode, error) =>
							{
								switch (expansionCode)
								{
									case AssetBundlePack.ResultCode.Success:
										{
											LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Success \"{0}\"", info.path);

											// バージョンの更新
											if (info.version > currentVersion)
											{
												FileUtility.WriteString(versionPath, info.version.ToString(), Config.EncryptStorage, true);
											}

											completion(ResultCode.Success);
											break;
										}

									case AssetBundlePack.ResultCode.Error:
										LogDetailFormat(UUDebug.LogType.Error, "[UUResources] ExpansionPack : Error \"{0}\" {1}", info.path, error);
										completion(ResultCode.PackageExpansionError);
										break;

									case AssetBundlePack.ResultCode.Cancel:
										LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] ExpansionPack : Cancel \"{0}\" {1}", info.path, error);
										completion(ResultCode.Cancel);
										break;
								}
							},
							pv => progress(0.5f + pv * 0.5f),
							Config.EncryptStorage));
				}
				else
				{
					Action<string> errorFatal = message =>
					{
						InvokeOnError(code, message,
							// Finish
							() =>
							{
								if (completion != null)
								{
									completion(code);
								}
							},
							// Retry
							() =>
							{
								LoadAssetBundlePack(handle, info, completion, progress, versionCheck);
							});
					};

					switch (code)
					{
						// CRC mismatches retry automatically up to RetryMaxCountForCRCMismatch
						// times; timeouts and errors go to onError, whose Retry restarts with
						// retryCount 0.
						case ResultCode.CRCMismatch:
							if (retryCount < RetryMaxCountForCRCMismatch)
							{
								_DelayActionWithFrameCount(() => LoadAssetBundlePack(handle, info, completion, progress, versionCheck, retryCount + 1));
							}
							else
							{
								errorFatal(string.Format("DownloadPack CRC Mismatch \"{0}\"", info.path));
							}
							break;

						case ResultCode.TimeOut:
							errorFatal(string.Format("DownloadPack TimeOut \"{0}\"", info.path));
							break;

						case ResultCode.Error:
							errorFatal(string.Format("DownloadPack Error \"{0}\"", info.path));
							break;

						case ResultCode.Cancel:

							LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] DownloadPack : Cancel \"{0}\"", info.path);

							if (completion != null)
							{
								completion(code);
							}
							break;
					}
				}
			},
			pv => progress(pv * 0.5f));
	}

	/// <summary>
	/// Loads one bundle with de-duplication keyed by bundle name. A cached bundle is returned at
	/// once; an entry with no bundle yet belongs to a load in progress and is polled until it
	/// finishes.
	/// </summary>
	private static void LoadAssetBundle(UUIAsyncHandle handle, string path, AssetBundleManifestData manifestData, OnCompletion<Object> completion, OnProgress progress, string cacheCategory)
	{
		AssetCache cache;
		if (s_assetCaches.TryGetValue(manifestData.assetBundleName, out cache))
		{
			if (cache.assetBundle != null)
			{
				if (progress != null)
				{
					progress(1f);
				}

				LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Success Cache \"{0}\"", path);

				if (completion != null)
				{
					completion(Result<Object>.NewWithAsset(path, ResultCode.Success, cache.asset));
				}
			}
			else
			{
				// ロードを監視
				_Loop(
					() =>
					{
						if (cache.isLoaded == false)
						{
							if (progress != null)
							{
								progress(cache.progress);
							}

							return true;
						}

						switch (cache.resultCode)
						{
							case ResultCode.Success:

								if (progress != null)
								{
									progress(1f);
								}

								LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Success WaitCache \"{0}\"", path);

								if (completion != null)
								{
									completion(Result<Object>.NewWithAsset(path, ResultCode.Success, cache.asset));
								}
								break;

							case ResultCode.Cancel:

								LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadAssetBundle : Cancel WaitCache \"{0}\"", path);

								if (completion != null)
								{
									completion(Result<Object>.NewWithAsset(path, ResultCode.Cancel, null));
								}
								break;

							default:

								LogDetailFormat(UUDebug.LogType.Error, "[UUResources] LoadAssetBundle : Error WaitCache \"{0}\"", path);

								// Any non-success outcome of the other request becomes CacheError,
								// which the storage loader retries.
								if (completion != null)
								{
									completion(Result<Object>.NewWithAsset(path, ResultCode.CacheError, null));
								}
								break;
						}

						return false;
					});
			}

			return;
		}

		// Placeholder with a null bundle, registered before loading so duplicate requests wait on
		// it.
		cache = new AssetBundleCache(path, manifestData, null, cacheCategory);
		s_assetCaches.Add(manifestData.assetBundleName, cache);

		LoadAssetBundle(handle, path, manifestData.crc,
			(resultCode, assetBundle) =>
			{
				// The bundle is assigned before resultCode so waiting requests, released by
				// resultCode, already see the resolved main asset.
				cache.assetBundle = assetBundle;
				cache.resultCode = resultCode;

				if (assetBundle != null)
				{
					cache.progress = 1f;

					// パイプラインごとに入れ替えるべきか以下のように全部切り替えてしまえば
					// ほぼ自動で差し替えられる
					// そのためには全てのマテリアルが参照してるシェーダ名が実際に使うシェーダ名と
					// 同じである必要がある
					Material[] materials = assetBundle.LoadAllAssets<Material>();
					// Each material's shader is replaced by the shader of the same name that
					// Shader.Find returns from the running build.
					foreach (Material material in materials)
					{
						material.shader = Shader.Find(material.shader.name);
					}

					completion(Result<Object>.NewWithAsset(path, resultCode, cache.asset));
				}
				else
				{
					// Failure removes the placeholder so a later request starts a fresh load;
					// requests already waiting hold the object and see its error code.
					s_assetCaches.Remove(manifestData.assetBundleName);
					completion(Result<Object>.NewWithAsset(path, resultCode, null));
				}
			},
			pv =>
			{
				cache.progress = pv;
				if (progress != null)
				{
					progress(pv);
				}
			});
	}

	private static void LoadAssetBundle(UUIAsyncHandle handle, string path, uint crc, Action<ResultCode, AssetBundle> completion, OnProgress progress, int retryCount = 0)
	{
		if (path.IndexOf("file://") == 0)
		{
			path = path.Substring(7);

			LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadFromFile : Start \"{0}\"", path);

			AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path, crc);

			_Loop(
				() =>
				{
					if (request.isDone)
					{
						if (request.assetBundle != null)
						{
							if (progress != null)
							{
								progress(1f);
							}

							LogDetailFormat(UUDebug.LogType.Normal, "[UUResources] LoadFromFile : Success \"{0}\"", path);

							completion(ResultCode.Success, request.assetBundle);
						}
						else
						{
							LogDetailFormat(UUDebug.LogType.Error, "[UUResources] LoadFromFile : Error \"{0}\"", path);

							// A null bundle from file is reported as LoadAssetBundleFromFileError,
							// which the storage loader treats as a damaged file to delete and
							// fetch again.
							completion(ResultCode.LoadAssetBundleFromFileError, null);
						}

						return false;
					}

					if (progress != null)
					{
						progress(request.progress);
					}

					return true;
				});
		}
		else
		{
			Download(
				handle,
				Uri.EscapeUriString(path),
				(code, www) =>
				{
					Action<string> errorFatal = message =>
					{
						InvokeOnError(code, message,
							// Finish
							() =>
							{
								if (completion != null)
								{
									completion(code, null);
								}
							},
							// Retry
							() =>
							{
								LoadAssetBundle(handle, path, crc, completion, progress);
							});
					};

					switch (code)
					{
						case ResultCode.Success:
							// The WWW is disposed once this callback returns; its bytes are handed
							// to LoadFromMemoryAsync inside this call, before that happens.
							LoadAssetBundle(handle, www.bytes, crc, (resultCode, assetBundle) => completion(resultCode, assetBundle), progress);
							break;

						case ResultCode.Cancel:
							completion(code, null);
							break;

						case ResultCode.CRCMismatch:
							if (retryCount < RetryMaxCountForCRCMismatch)
							{
								_DelayActionWithFrameCount(() => LoadAssetBundle(handle, path, crc, completion, progress, retryCount + 1));
							}
							else
							{
								errorFatal(string.Format("DownloadAssetBundle CRC Mismatch \"{0}\"", path));
							}
							break;

						case ResultCode.TimeOut:
							errorFatal(string.Format("DownloadAssetBundle TimeOut \"{0}\"", path));
							break;

						case ResultCode.Error:
							errorFatal(string.Format("DownloadAssetBundle Error \"{0}\"", path));
							break;
					}
				},
				progress);
		}
	}

	/// <summary>
	/// Loads a bundle from a byte array, polling the request and forwarding its progress until it
	/// is done.
	/// </summary>
	private static void LoadAssetBundle(UUIAsyncHandle handle, byte[] bytes, uint crc, Action<ResultCode, AssetBundle> completion, OnProgress progress = null)
	{
		if (progress != null)
		{
			progress(0f);
		}

		AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(bytes, crc);

		_Loop(
			() =>
			{
				if (request.isDone)
				{
					if (progress != null)
					{
						progress(1f);
					}

					completion(ResultCode.Success, request.assetBundle);
					return false;
				}
				if (progress != null)
				{
					progress(request.progress);
				}

				return true;
			});
	}

	/// <summary>
	/// Write-only hooks; when the single-info provider is set, GetManifest asks it for
	/// "&lt;path&gt;.uuabi" instead of downloading a manifest.
	/// </summary>
	public static GetAssetBundleInfoListDelegate getAssetBundleInfos
	{
		set
		{
			s_getAssetBundleInfoList = value;
		}
	}

	public static GetAssetBundleInfoDelegate getAssetBundleInfo
	{
		set
		{
			s_getAssetBundleInfo = value;
		}
	}

	/// <summary>
	/// Returns true when a provider is set, and that provider then calls completion; false means
	/// completion is not called at all.
	/// </summary>
	public static bool GetAssetBundleInfo(string path, Action<IAssetBundleInfo> completion)
	{
		if (s_getAssetBundleInfo != null)
		{
			s_getAssetBundleInfo(path, completion);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Without a provider, completion receives null right away.
	/// </summary>
	private static void GetAssetBundleInfoList(List<string> paths, Action<AssetBundleInfos> completion)
	{
		if (s_getAssetBundleInfoList != null)
		{
			s_getAssetBundleInfoList(paths, completion);
		}
		else
		{
			completion(null);
		}
	}

	/// <summary>
	/// Same split as SimpleAssetBundleInfo: key is the file name and groupKey the last directory
	/// segment.
	/// </summary>
	public static GroupDictionary<IAssetBundleInfo>.Key GetManifestKeyFromPath(string path)
	{
		GroupDictionary<IAssetBundleInfo>.Key key;

		key.key = Path.GetFileName(path);
		key.groupKey = Path.GetDirectoryName(path);
		key.groupKey = Path.GetFileName(key.groupKey);

		return key;
	}

	/// <summary>
	/// Resolves the info for path. With a registered provider its answer is final and a null info
	/// becomes Error; otherwise "&lt;path&gt;.uuma" is downloaded and its text wrapped in a
	/// SimpleAssetBundleInfo named after path.
	/// </summary>
	private static void GetManifest(UUIAsyncHandle handle, string path, Action<ResultCode, IAssetBundleInfo> completion, int retryCount = 0)
	{
		// パックはマニフェストをUUAssetBundleManager側から指定することができないのでuuabi拡張子を固定にしている
		if (GetAssetBundleInfo(path + ".uuabi",
			info =>
			{
				if (info != null)
				{
					completion(ResultCode.Success, info);
				}
				else
				{
					completion(ResultCode.Error, null);
				}
			}))
		{
			return;
		}

		Download(handle, path + ".uuma",
			(code, bytes) =>
			{
				Action<string> errorFatal = message =>
				{
					InvokeOnError(code, message,
						// Finish
						() =>
						{
							completion(code, null);
						},
						// Retry
						() =>
						{
							GetManifest(handle, path, completion);
						});
				};

				switch (code)
				{
					case ResultCode.Success:
						// bytes is the WWW passed by Download; its text is read here, before
						// Download disposes it.
						completion(code, new SimpleAssetBundleInfo(path, bytes.text));
						break;

					case ResultCode.Cancel:
						completion(code, null);
						break;

					case ResultCode.CRCMismatch:
						if (retryCount < RetryMaxCountForCRCMismatch)
						{
							_DelayActionWithFrameCount(() => GetManifest(handle, path, completion, retryCount + 1));
						}
						else
						{
							errorFatal(string.Format("DownloadManifest CRC Mismatch \"{0}\"", path));
						}
						break;

					case ResultCode.TimeOut:
						errorFatal(string.Format("DownloadManifest TimeOut \"{0}\"", path));
						break;

					case ResultCode.Error:
						errorFatal(string.Format("DownloadManifest Error \"{0}\"", path));
						break;

					default:
						break;
				}
			}
			);
	}
}
