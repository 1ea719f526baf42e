/*
 * Icon with a main image and a row of star icons centered under it. Start measures the main image
 * and derives the star size and row height that ResetStar uses when it replaces the stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUIcon : MonoBehaviour
{
	private const float FIX_POS_Y = -110;

	#region serialize field
	[SerializeField] Image _mainImage;
	[SerializeField] Image _frameImage;
	[SerializeField] GameObject _fraceEffect;
	[SerializeField] GameObject _starPrefab;
	[SerializeField] GameObject _starContainer;
	[SerializeField] bool _isStar = false;
	[SerializeField] bool _isEffect = false;
	#endregion
	
	#region private field
	float _posY = 0;
	Vector2 _mainImageSize;
	Vector2 _starIconSize;
	#endregion
	
	#region property
	public Image mainImage
	{
		get{return _mainImage;}
		set{_mainImage = value;}
	}
	
	public Image frameImege
	{
		get{return _frameImage;}
		set{_frameImage = value;}
	}
	#endregion
	
	void Start ()
	{
		_mainImageSize = _mainImage.rectTransform.sizeDelta;
		_starIconSize = _mainImageSize / 5;
		// Stars are a fifth of the image size, and their row sits a quarter of a star's height
		// above the image bottom. A 200-high image gives 40-high stars at y = -100 + 10 = -90.
		_posY = (_mainImageSize.y/2)*-1 + _starIconSize.y/4;
		int starNum = UnityEngine.Random.Range(1,6);
	}

	void CreateStar( int starNum )
	{
		for(int index=1; index<=starNum; index++)
		{
			// Centers the row on x = 0: three stars 40 wide give x = -40, 0 and 40.
			float posX = (_starIconSize.x*(index-1)) + - (_starIconSize.x/2) *(starNum-1);
			Vector3 pos = new Vector3(posX, _posY, 0);
			GameObject star = Instantiate(_starPrefab, pos, Quaternion.identity) as GameObject;
			star.GetComponent<RectTransform>().sizeDelta = _starIconSize;
			star.transform.SetParent(_starContainer.transform, false);
		}
	}

	public void ResetStar( int starNum )
	{
		foreach (Transform child in _starContainer.transform)
			Destroy(child.gameObject);

		CreateStar(starNum);
	}
}
