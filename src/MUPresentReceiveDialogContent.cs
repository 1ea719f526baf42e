/*
 * Fills a dialog that announces a received present. GetContent instantiates the dialog prefab, and
 * a SetContent overload then fills it. The item overload queues a texture load from the icon
 * folder, adds the received amount to the locally held user data according to the item type, and
 * writes the caption. The costume overload writes the costume and character names and loads an
 * icon whose name is built from the appearance id. In both overloads the icon is assigned later,
 * inside the load callback, so the caption can show before the icon.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MUPresentReceiveDialogContent : MUDialogContent 
{

    [SerializeField]
    Image _itemicon;
    [SerializeField]
    Text _itemname;


    public static MUPresentReceiveDialogContent GetContent()
    {
        // Creates the dialog from the prefab under Dialog in Resources-style path form and returns
        // its component of this type.
        return UUMonoBehaviour.InstantiateAndGetComponent<MUPresentReceiveDialogContent>("Dialog/MUPresentReceiveDialogContent");
    }

    public void SetContent(MUPresentJWData.PresentItemData data)
    {
        Debug.Log("Item!!!");
        UUResources.RequestGroup.LoadGroup(
            new List<UUResources.IRequest>() { 
             	new UUResources.Request<Texture2D>( Path.Combine("icon", data.resourceId ), new UUResources.OnCompletion<Texture2D>(delegate(UUResources.Result<Texture2D> result) {
                    // On any non-success result the icon image keeps whatever sprite it already
                    // had.
                    if (UUResources.ResultCode.Success == result.code)
                	{
            			var size = new Vector2(result.asset.width, result.asset.height);
            			// The sprite covers the whole texture, with its pivot at the centre (0.5,
            			// 0.5).
            			var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one/2);

                        _itemicon.sprite = sprite;
                	}
            	}))
            }.ToArray(),// アセット名の配列 
            string.Empty,// パス(シーン名)、リソース名の前に挿入する文字列 
            UUResources.LoadMode.Both,// ロード方法 
            null,// 完了時のコールバック 
            null,// 進捗確認のコールバック 
            null,// ロードするシーン名 
            5// リクエストリストの優先度 
        );

        if (data.itemType == MUItemData.ItemType.Takaratto)
        {
            // The received amount is cast to int, so any fractional part is dropped.
            MUGameManager.instance.ownUserData.freeTacarat += (int)data.have;
        }
        else if (data.itemType == MUItemData.ItemType.Material || data.itemType == MUItemData.ItemType.rMaterial)
        {           
            var data_array = MUGameManager.instance.ownUserData.items;
            var test = data_array.FirstOrDefault(t => t.itemId == data.itemId);
            // The amount is added only to an entry the user already has, so an unlisted material
            // is not recorded here.
            if (test != null)
            {
                test.have += data.have;
            }

        }
        else if (data.itemType == MUItemData.ItemType.Money)
        {
            MUGameManager.instance.ownUserData.enne += (int)data.have;
        }

        // For example, a name "Stone" with an amount of 3 gives "Stone×3".
        _itemname.text = data.name + "×" + data.have;

    }

    public void SetContent(MUCostumeMasterData data)
    {
        Debug.Log("Costume!!!");
        // The costume name and the character name are put on separate lines.
        _itemname.text = data.name + "\n" + MUChara.Infos.GetName((int)data.actorId);

        UUResources.RequestGroup.LoadGroup(
            new List<UUResources.IRequest>() { 
             	new UUResources.Request<Texture2D>( Path.Combine("icon", GetResourceid(data) ), new UUResources.OnCompletion<Texture2D>(delegate(UUResources.Result<Texture2D> result) {
                    if (UUResources.ResultCode.Success == result.code)
                	{
            			var size = new Vector2(result.asset.width, result.asset.height);
            			var sprite = Sprite.Create(result.asset, new Rect(Vector2.zero, size), Vector2.one/2);

                        _itemicon.sprite = sprite;
                	}
            	}))
            }.ToArray(),// アセット名の配列 
            string.Empty,// パス(シーン名)、リソース名の前に挿入する文字列 
            UUResources.LoadMode.Both,// ロード方法 
            null,// 完了時のコールバック 
            null,// 進捗確認のコールバック 
            null,// ロードするシーン名 
        	5 // リクエストリストの優先度 
        );
    }


    string GetResourceid(MUCostumeMasterData basedata)
    {
        // D9 pads the id to nine digits, so appearanceId 42 gives "000000042" and the method
        // returns "ch000000042".
        string costumeid = string.Format("{0:D9}", basedata.appearanceId);
        return "ch"+costumeid;
    }
}
