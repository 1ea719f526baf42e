/*
 * Plays an Animator state chosen by emotion type and, in the overload that takes options, waits
 * for the length of that state. A timer coroutine clears the shared _isWaitEmotion flag. The
 * waiting loop checks options.IsFast() each frame and switches to "Standby" early when it returns
 * true. Start must run first so the Animator is cached.
 */
using UnityEngine;
using System.Collections;

public class PRIVITRAEmotion : MonoBehaviour
{
    private Animator _animator;

	private bool _isWaitEmotion;

	void Start()
	{
		_animator = GetComponent<Animator>();
		_isWaitEmotion = false;
	}

    // EMOTIONTYPEより再生
    void PlayEmotion(EMOTION_TYPE type)
    {
        switch(type)
        {
            case EMOTION_TYPE.TALK:
                _animator.Play("talk");
                break;
            case EMOTION_TYPE.ANGER:
                _animator.Play("anger");
                break;
			default:
				break;
        }
    }

	public IEnumerator coPlayEmotion(EMOTION_TYPE type)
	{
		PlayEmotion(type);
		yield break;
	}

	public IEnumerator coPlayEmotion(EMOTION_TYPE type, MUADUITalkOptions options = null)
	{
		PlayEmotion(type);
		// Waiting one frame lets the Animator enter the new state before its length is read.
		yield return null;
		// 表情の待ち時間を取得
		AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
		float wait = info.length;

		_isWaitEmotion = true;

		StartCoroutine(coWaitEmotion(wait));
				
		// 待ち中にダッシュをした場合は表情をStandbyに戻す。
		while (_isWaitEmotion)
		{
			if (options != null)
			{
				if (options.IsFast())
				{
					_animator.Play("Standby");
					break;
				}	
			}
			yield return null;
		}

		_isWaitEmotion = false;
	}


	IEnumerator coWaitEmotion(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		_isWaitEmotion = false;

	}
}
