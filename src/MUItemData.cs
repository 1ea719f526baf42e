/*
 * Player item record read by name from data: item ID, holding limit, count held, value1, amount,
 * resource ID, name, summary and type. It also holds an icon sprite loaded later. The type arrives
 * as a lowercase string and is mapped to ItemType through the table in PropertyProcess.
 * AddResourcesRequests queues the icon load, and its callback sets the sprite, or null when no
 * texture came back.
 */
using UnityEngine;
using PRITALIX;

using System.Collections.Generic;
using System.IO;

public class MUItemData : JWData
{
	[SerializeField]
	protected int _itemId;

	[SerializeField]
	protected int _limitNum;

	[SerializeField]
	protected int _have;

	[SerializeField]
	protected int _value1;

	[SerializeField]
	protected int _num;

	[SerializeField]
	protected string _resourceId;

	[SerializeField]
	protected string _name;

	[SerializeField]
	protected string _summary;

	[SerializeField]
	protected ItemType _itemType;

	public enum ItemType
	{
		Material	= 0 ,	//素材
		rMaterial	= 1 ,	//集約材料
		Ticket		= 2 ,	//チケット
		Money		= 3 ,	//お金
		Takaratto	= 4 ,	//クリスタル
		Medal		= 5 ,	//メダル
		Voice		= 6 ,	//ボイス
		Music		= 7 ,	//楽曲
	}

	private Sprite _iconSprite;

	public MUItemData()
	{
	}


	public int itemId => _itemId;


	public int limitNum => _limitNum;


	/// <summary>
	/// Settable, so the held count can change without re-reading the record.
	/// </summary>
	public int have
	{
		get { return _have; }
		set { _have = value; }
	}


	public int value1 => _value1;


	public int num => _num;


	public string resourceId => _resourceId;


	public string name => _name;


	public string summary => _summary;


	public ItemType itemType => _itemType;

	protected override void PropertyProcess ( PropertyProcessor proc,JWData parent ) {
		proc.Property ( "itemId",ref _itemId,0 );
		proc.Property ( "limitNum",ref _limitNum,0 );
		proc.Property ( "resourceId",ref _resourceId,string.Empty );

		proc.Property ( "have",ref _have,0 );
		proc.Property ( "num",ref _num,0 );
		proc.Property ( "value1",ref _value1,0 );

		proc.Property ( "name",ref _name,string.Empty );
		proc.Property ( "summary",ref _summary,string.Empty );
		// Maps the type string through this table. For example, "gem" becomes Takaratto and
		// "rmaterial" becomes rMaterial.
		proc.ValueFromStringProperty<ItemType>(
			"itemType",
			ref _itemType,
			new Dictionary<string, ItemType>()
			{
				{"material",ItemType.Material},
				{"rmaterial",ItemType.rMaterial},
				{"ticket",ItemType.Ticket},
				{"money",ItemType.Money},
				{"gem",ItemType.Takaratto},
				{"medal",ItemType.Medal},
				{"voice",ItemType.Voice},
				{"music",ItemType.Music},
			}
		);
	}


	/// <summary>
	/// The id is the item ID, and stringId is the resource ID.
	/// </summary>
	public override int id => itemId;


	public override string stringId => _resourceId;


	public Sprite iconSprite => _iconSprite;


	public void AddResourcesRequests( List<UUResources.IRequest> requests )
	{
		// Unlike MUGeneralItemData, this adds the request without checking the resource ID first.
		requests.Add ( 
			new UUResources.Request<Texture2D> ( Path.Combine ( "icon",_resourceId ),
				result => 
				{
					if( result.asset != null )
					{
						_iconSprite = result.asset.ToSprite();
					}
					else
					{
						// Clearing on an empty result keeps an earlier icon from staying after a
						// load that returned nothing.
						_iconSprite = null;
					}
				},
				null
			)
		);
	}
}
