/*
 * Plays a splash movie, resolving its path during setup. A streaming-assets name is used directly.
 * Otherwise a cached copy in the temporary cache is reused when its stored version matches, or
 * else the movie is loaded as a TextAsset and written to the cache with a `.ver` file beside it.
 * StartScene waits until the player is ready, then plays the movie, fades the image in and ends
 * near the end of the movie. EndScene stores the tutorial step, restores the BGM and runs the
 * caller's completion.
 */
using UnityEngine;
using System;
using PRITALIX;
using PRITALIX.AssetBundle;
using System.IO;

public class MUSplashMovieScene:MUScene {
	public class SetupData
	{
		public readonly string movieFileName;
		public readonly bool isStreamingAssets;
		private Action _completion;

		public SetupData(string movieFileName, bool isStreamingAssets, Action completion)
		{
			this.movieFileName = movieFileName;
			this.isStreamingAssets = isStreamingAssets;
			this._completion = completion;
		}

		/// <summary>
		/// Runs the completion passed to the constructor, if any.
		/// </summary>
		public void Completion()
		{
			if (this._completion != null) {
				this._completion();
			}
		}
	}


	[SerializeField]
	private MediaPlayerCtrl _mediaPlayerCtrl;

	[SerializeField]
	UnityEngine.UI.RawImage _rawImage;

	SetupData _setupData;


	public override string bgmName {
		get {
			return null;
		}
	}

	public override bool needInit {
		get {
			return false;
		}
	}

	public override bool pushTransitionHistory
	{
		get {
			return false;
		}
	}


	#region MUScene
	protected override void Awake()
	{
		base.Awake();
		// The image stays hidden until playback passes 1000 on the seek position.
		_rawImage.material.mainTexture = null;
		_rawImage.gameObject.SetActive(false);
	}

	public override void SetupScene(
		object data, Action<float> progress, Action completion)
	{
		this._setupData = data as SetupData;
		// Data that is not a SetupData completes setup at once without choosing a movie.
		if (this._setupData == null) {
			completion ();
			return;			
		}
		string movieFileName = this._setupData.movieFileName;
		if (!string.IsNullOrEmpty(movieFileName)) {
			if (this._setupData.isStreamingAssets) {
				_mediaPlayerCtrl.m_strFileName = this._setupData.movieFileName;
				completion();
			} else {
				MUAssetBundleInfos.Info assetInfo = MUAssetBundleInfos.Info.LoadStorage("movie", movieFileName);
				int assetVersion = UUResources.ReadAssetBundleVersion("movie", movieFileName);

				string filePath = FileUtility.GetTemporaryCachePath(Path.Combine("movie",
					this._setupData.movieFileName), Config.EncryptStorage);
				bool isExists = System.IO.File.Exists(filePath);
				// The cache is reused only when the file exists, stored bundle info is found and
				// its version equals the current bundle version.
				if (isExists && assetInfo != null && assetInfo.version == assetVersion) {
					_mediaPlayerCtrl.m_strFileName = "file://" + filePath;
					completion();
				} else {
					UUResources.Request request = new UUResources.Request<TextAsset>("movie/" + movieFileName,
						(result) => {
							if (result.asset != null) {
								// The `.ver` file beside the movie records which bundle version
								// was written. If it is missing or unparsable, the version stays
								// -1.
								string versionFilePath = filePath + ".ver";
								int version = -1;
								string strVersion;
								if (FileUtility.ReadString(versionFilePath, out strVersion, Config.EncryptStorage)) {
									int.TryParse(strVersion, out version);
								}

								// For example, if the file exists, `.ver` says 3 and the bundle is
								// at 4, the file is rewritten. A missing file is always written.
								bool isNeedWrite = (!isExists) ||
								                   (version != assetVersion);

								if (isNeedWrite) {
									// An old file is deleted before it is recreated. A new file
									// first gets its directory created.
									if (isExists) {
										System.IO.File.Delete(filePath);
									} else {
										string dir = Path.GetDirectoryName(filePath);
										if (!Directory.Exists(dir)) {
											Directory.CreateDirectory(dir);
										}
									}
									var stream = new FileStream(filePath, FileMode.Create);
									stream.Write(result.asset.bytes, 0, result.asset.bytes.Length);
									stream.Close();

									FileUtility.WriteString(versionFilePath, assetVersion.ToString(),
										Config.EncryptStorage, true
									);
								}
								// 動画再生
								_mediaPlayerCtrl.m_strFileName = "file://" + filePath;
							}
							// Completion runs even when the asset failed to load, in which case no
							// file name is set.
							completion();
						},
						(pv) => {
							progress(pv);
						});
					request.Load (String.Empty, UUResources.LoadMode.Both);
				}
			}
		} else {
			completion ();
		}
	}
	public override void StartScene()
	{
		base.StartScene();
		this.Loop(() => {
			// In these loop callbacks, returning true keeps polling each update and returning
			// false stops.
			if (_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY) {
				StartMovie();
				return false;	
			}else {
				return true;
			}
		});
	}

	private void StartMovie()
	{
		MUGameManager.instance.audioBGM.Fade(0, 0.5f);
		_mediaPlayerCtrl.Play();
		this.Loop(() => {
			// Once playback passes 1000, the image is shown and its alpha is faded from 0 to 1
			// over 0.5 s.
			if (_mediaPlayerCtrl.GetSeekPosition() > 1000) {
				_rawImage.gameObject.SetActive(true);
				this.Loop(UUAnimation.NewLinear(0.5f, (d) => {
					_rawImage.SetAlpha(d);
				}));
				return false;
			}
			return true;
		});

		this.Loop(() => {
			// Ends 100 before the reported duration. For example, with a duration of 30000, the
			// scene ends once the seek position reaches 29900.
			int seekPosition = _mediaPlayerCtrl.GetSeekPosition() + 100;
			int duration = _mediaPlayerCtrl.GetDuration();
			if (seekPosition >= duration) {
				EndScene();
				return false;
			}
			return true;
		});
	}
	#endregion


	public void EndScene()
	{
		// Records tutorial step 1 before stopping playback and fading the BGM back up to 1.
		MUStorageParam<MUTutorialParam>.Write("Step", 1);
		_mediaPlayerCtrl.Stop();
		MUGameManager.instance.audioBGM.Fade(1, 0.5f);
		_setupData.Completion();
	}
}
