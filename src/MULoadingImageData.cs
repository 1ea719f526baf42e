/*
 * One loading screen image entry, filled by PropertyProcess from the keys purpose,
 * loadingScreenId, displayImg and memo; the batch download scene builds its pager pages from
 * imagePath.
 */
using UnityEngine;
using UnityEngine.UI;

public class MULoadingImageData : PRITALIX.JWData {

	private string _purpose;
	public string purpose {
		get { return _purpose; }
	}
	private int	_imageId;
	public int imageId {
		get { return _imageId; }
	}
	private string _imagePath;
	public string imagePath {
		get { return _imagePath; }
	}
	private string _memo;
	public string memo {
		get { return _memo; }
	}
	
	protected override void PropertyProcess(PropertyProcessor proc, PRITALIX.JWData parent){
		proc.Property("purpose", ref _purpose);
		proc.Property("loadingScreenId",	ref _imageId);
		proc.Property("displayImg",	ref _imagePath);
		proc.Property("memo",				ref _memo);
	}
}
