/*
 * Switches the rehearsal background between two textures. AddResource adds both loads to the
 * caller's request batch. The TOP texture is shown as soon as it arrives, while CAST is only
 * stored until UpdateBG selects it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MUStoryRehearsalBackGround : MUBaseCanvas
{
	[SerializeField]
	RawImage _bgImage;

	private Texture _top;
	private Texture _cast;

	public enum TextureType{
		TOP,
		CAST,
		/// <summary>
		/// Length only marks the count. UpdateBG falls to its default case for it and leaves the
		/// texture unchanged.
		/// </summary>
		Length
	};

	/// <summary>
	/// If this is called before the matching load has finished, the field is still null and the
	/// image gets no texture.
	/// </summary>
	public void UpdateBG(TextureType type){
		switch (type) {
		case TextureType.TOP:
			_bgImage.texture = _top;
			break;
		case TextureType.CAST:
			_bgImage.texture = _cast;
			break;
		default:

			break;
		}
	}

	private const string _topBGName = "bgi_0041";
	private const string _castBGName = "bgi_0051";

	public void AddResource(List<UUResources.IRequest> requests){

		requests.Add (new UUResources.Request<Texture> ("bg2d/bgi_0041", result => {
			_top = result.asset;
			UpdateBG(TextureType.TOP);
		}));
		requests.Add (new UUResources.Request<Texture> ("bg2d/bgi_0051", result => {
			_cast = result.asset;
		}));

	}
}
