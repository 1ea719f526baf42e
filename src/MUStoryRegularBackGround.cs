/*
 * Switches a raw image between two background textures, one for the top menu and one for cast
 * selection, which are loaded through the caller's resource request list. The top texture is
 * displayed as soon as it loads. The cast texture is only stored until UpdateBG asks for it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MUStoryRegularBackGround : MUBaseCanvas
{

	[SerializeField]
	RawImage _bgImage;

	Texture _top;
	Texture _cast;

	const string _topBGName = "bgi_0041";
	const string _castBGName = "bgi_0051";

	public enum TextureType
	{
		TOP = 0,
		CAST,

		Length,
	}

	public void UpdateBG(TextureType type)
	{
		// Any other value, including Length, leaves the current texture in place.
		switch (type)
		{
			case MUStoryRegularBackGround.TextureType.TOP:
				_bgImage.texture = _top;
				break;
			case MUStoryRegularBackGround.TextureType.CAST:
				_bgImage.texture = _cast;
				break;
		}
	}

	public void AddResource(List<UUResources.IRequest> requests)
	{
		requests.Add(new UUResources.Request<Texture>("bg2d/" + _topBGName, 
			(result) => {
				_top = result.asset;
				UpdateBG(TextureType.TOP);
			}));
		requests.Add(new UUResources.Request<Texture>("bg2d/" + _castBGName,
			(result) =>
			{
				_cast = result.asset;
			}));
	}
}
