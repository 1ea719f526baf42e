/*
 * Swaps the cast list background between two textures as the screen changes canvas.
 * AddResourcesRequests queues a load for each texture into the caller's request list, and the
 * callbacks store the loaded textures. UpdateImage can therefore only show a texture once its load
 * has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MUCastListBackGround : MUBaseCanvas
{
    [SerializeField] RawImage _background;

    Texture _topMenuTexture;

    Texture _selectCastTexture;

    public void UpdateImage(MUCastListManager.MUCastList_CHANGE_CANVAS nextCanvas)
    {
        // Any other canvas value leaves the current texture in place.
        switch (nextCanvas)
        {
            case MUCastListManager.MUCastList_CHANGE_CANVAS.TOP_MENU:
                _background.texture = _topMenuTexture;
                break;
            case MUCastListManager.MUCastList_CHANGE_CANVAS.SELECT_CAST:
                _background.texture = _selectCastTexture;
                break;
        }
    }

    public void AddResourcesRequests(List<UUResources.IRequest> requests)
    {
        requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0040",
            result =>
            {
                // If a load returns no asset, the field keeps its earlier value.
                if (result.asset != null)
                    _topMenuTexture = result.asset;
            }));

        requests.Add(new UUResources.Request<Texture>("bg2d/bgi_0100",
            result =>
            {
                if (result.asset != null)
                    _selectCastTexture = result.asset;
            }));
    }
}
