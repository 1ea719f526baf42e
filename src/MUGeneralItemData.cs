/*
 * Generic item entry read from data, with kind, content ID, resource ID, name and count. It also
 * holds an icon sprite that is loaded later. AddResourcesRequests queues a texture load from the
 * icon folder and turns the result into the sprite, so sprite stays null until that request has
 * completed.
 */
using UnityEngine;
using PRITALIX;
using System.Collections.Generic;
using System.IO;

[System.Serializable]
public class MUGeneralItemData : JWData
{
	[SerializeField]
	private string _contentKind;

	[SerializeField]
	private int _contentId;

	[SerializeField]
	private string _resourceId;

	[SerializeField]
	private string _name;

	[SerializeField]
	private int _num;

	private Sprite _sprite;

	public MUGeneralItemData()
	{
	}


	public string contentKind => _contentKind;


	public int contentId => _contentId;


	public string resourceId => _resourceId;


	public string name => _name;


	public int num => _num;


	public Sprite sprite => _sprite;

	protected override void PropertyProcess( PropertyProcessor proc, JWData parent )
	{
		proc.Property( "contentKind", ref _contentKind, string.Empty );
		proc.Property( "contentId", ref _contentId, 0 );
		proc.Property( "resourceId", ref _resourceId, string.Empty );

		proc.Property( "name", ref _name, string.Empty );
		proc.Property( "num", ref _num, 0 );
	}


	public void AddResourcesRequests( List<UUResources.IRequest> requests )
	{
		// An empty or missing resource ID logs an error and adds no request.
		if( !string.IsNullOrEmpty( _resourceId ) )
		{
			// The texture path is resourceId joined under the "icon" folder, and the callback
			// stores the converted sprite.
			requests.Add( new UUResources.Request<Texture2D>( Path.Combine( "icon", _resourceId ),
				result => { _sprite = result.asset.ToSprite(); },
				null ) );
		}
		else
		{
			UUDebug.LogErrorFormat( UUDebug.ToLog( "\"resourceIdがnullです\" contentId={0} name={1} num={2}" ), _contentId, _name, _num );
		}
	}
}
