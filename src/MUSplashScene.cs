/*
 * Shows the serialized logos one after another. Each one fades in over 1 s, plays a weighted
 * random voice, holds for 1.5 s and fades out over 1 s, and its completion callback starts the
 * next logo. When there are no logos, or after the last one, the scene changes to the title.
 */
using UnityEngine;
using System;

public class MUSplashScene : MUScene
{
	[Serializable]
	private struct LogoInfo
	{
		public CanvasGroup canvasGroup;
		public LogoVoiceInfo[] voices;

		public void PlayVoice()
		{
			if (this.voices == null || this.voices.Length == 0) {
				return;
			}

			// Weighted pick. For example, with rates 1 and 3 the total is 4. A draw of r ≤ 1 picks
			// the first clip, and r up to 4 picks the second; r can equal the total, which `<=`
			// still matches.
			float totalRate = 0f;
			foreach (var voice in this.voices) {
				totalRate += voice.rate;
			}

			float r = UnityEngine.Random.Range(0f,totalRate);

			totalRate = 0f;

			foreach (var voice in this.voices) {
				totalRate += voice.rate;
				if (r <= totalRate) {
					MUGameManager.instance.PlayVoiceOneShot(voice.clip,1f);
					break;
				}
			}
		}
	}

	[Serializable]
	private struct LogoVoiceInfo
	{
		public AudioClip clip;
		public float rate;
	}

	[SerializeField]
	private LogoInfo[] _logos;

	public override string bgmName
	{
		get {
			return null;
		}
	}

	public override bool needInit
	{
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

	private void Start()
	{
		this.FadeImage(0);
	}

	private void FadeImage(int i)
	{
		// A null logo array or an index past the end finishes the splash.
		if (this._logos == null || i >= this._logos.Length) {
			this.EndScene();
			return;
		}

		// `logo` is a copy of the struct, but its fields are references, so the lambdas still act
		// on the real canvas group and clips.
		var logo = this._logos[i];
		logo.canvasGroup.gameObject.SetActive(true);

		UUUpdateQueues queues = UUUpdateQueues.New(new System.Collections.Generic.List<UUUpdate>() {
			UUAnimation.NewLinear(1.0f, 0f, (d) => {
				logo.canvasGroup.alpha = d;
			}, (finished) => {
				logo.PlayVoice();
			}),
			UUUpdateWait.New(1.5f),
			UUAnimation.NewLinear(1.0f, 0f, (d) => {
				logo.canvasGroup.alpha = 1f - d;
			}),
		}, (finished) => {
			logo.canvasGroup.gameObject.SetActive(false);
			// The next logo starts from this completion callback, so logos never overlap.
			this.FadeImage(i + 1);
		});

		this.Loop(queues);
	}


	public void EndScene()
	{
		MUGameManager.instance.ChangeScene(
			MUSceneID.Title, null, MUSceneTransitionType.WhiteFade);
	}
}
