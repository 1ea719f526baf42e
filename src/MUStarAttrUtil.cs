/*
 * Maps each star attribute to a string key and Japanese display name. AtKey looks a key up, e.g.
 * mizu gives Mizu; an unknown key returns None, the same result as the none key, so callers cannot
 * tell the two apart.
 */
using PRITALIX;
using UnityEngine;

public static class MUStarAttrUtil {    
    public static readonly EnumInfosWithKey<MUStarAttr> Infos = new EnumInfosWithKey<MUStarAttr>(new EnumInfoWithKey<MUStarAttr>[] {
		new EnumInfoWithKey<MUStarAttr>( MUStarAttr.None, "none", "無属性" ),
		new EnumInfoWithKey<MUStarAttr>( MUStarAttr.Sora, "sora", "宙" ),
        new EnumInfoWithKey<MUStarAttr>( MUStarAttr.Mizu, "mizu", "水" ),
        new EnumInfoWithKey<MUStarAttr>( MUStarAttr.Hibiki, "hibiki", "響" ),

    });

    public static MUStarAttr AtKey( string key ) {
        EnumInfoWithKey<MUStarAttr> info;
        if( Infos.TryGetInfo( key, out info ) ) {
            return info.value;
        }

        return MUStarAttr.None;
	}
}
