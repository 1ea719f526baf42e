/*
 * Drives the costume-complete presentation. The Init overloads set the icon image and stars, and
 * private helpers fire animator triggers, increment an animator integer, light the spotlight
 * matching the rarity and play the sound effect. FadeOout starts a one-second fade and returns its
 * length so callers can wait for it.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class MUCreateCostumeCompletionManager : MonoBehaviour
{
	public Animator animator;
	public GameObject[] spotlights;
	public Image _fadeImage;
	public MUItemIcon itemIcon;
	public AudioClip se;

	ulong _costumeId;
	int _rarity = 1;

	public void Init( ulong ID, int rarity = 1 )
	{
		_costumeId = ID;
		_rarity = rarity;
	}

	void Start()
	{
		MUGameManager.instance.UpdateResolution(gameObject, true);
	}
	
	public void Init(MUCostumeData cosData)
	{
		itemIcon.mainImage = Resources.Load<Sprite>("CostumeIcon/" + cosData.id);
		itemIcon.SetStar(cosData.rarity);
		
		_costumeId = (ulong)cosData.id;
		_rarity = cosData.rarity;
	}
	
	public void Init(MUMakeCostumeJWData.MakeCostumeData data)
	{
		itemIcon.mainImage = data.GetSprite(data.resourceId);
		itemIcon.SetStar(data.rarity);
	}

	void SetTrigger( string value )
	{
		animator.SetTrigger(value);
	}
	
	void CountupInteger( string value )
	{
		var i = animator.GetInteger(value);
		i++;
		animator.SetInteger(value, i);
	}
	
	void UpdateType()
	{
		for( int i = 0; i < spotlights.Length; i++ )
		{
			spotlights[i].SetActive( false );
		}
		// spotlights is indexed by rarity - 1, so rarity 1 lights element 0. Rarity must run from
		// 1 to spotlights.Length.
		spotlights[_rarity-1].SetActive(true);
	}

	void StartSE()
	{
		MUGameManager.instance.PlaySEOneShot(se,1f);
	}

	public float FadeOout()
	{
		float fadeTime = 1f;
		uTweenAlpha.Begin(_fadeImage.gameObject, fadeTime, 0, 0, 1);
		return fadeTime;
	}
}
