using UnityEngine;

using uTools;

using static UUResources;

/// <summary>
/// Folders for adventure assets. Scripts load from "scenario/" and sound effects from "Audio/SE/"
/// instead of the adventure root.
/// </summary>
public class PRIVITRAResources : MUResources
{
	static public void LoadText( string name, OnCompletion<TextAsset> completion ) =>
		Load<TextAsset>( "scenario/" + name, completion );
	static public void LoadChara( string name, OnCompletion<Sprite> completion ) =>
		Load<Sprite>( RootPath + "chara/" + name, completion );
	/// <summary>
	/// Prefabs are expected at "chara/&lt;name&gt;/&lt;name&gt;". For example, "a" loads
	/// "AdventurePart/chara/a/a".
	/// </summary>
	static public void LoadPrefab( string name, OnCompletion<GameObject> completion ) =>
		Load<GameObject>( RootPath + "chara/" + name + "/" + name, completion );
	static public void LoadBG( string name, OnCompletion<Sprite> completion ) =>
		Load<Sprite>( RootPath + "bg/" + name, completion );
	static public void LoadSE( string name, OnCompletion<AudioClip> completion ) =>
		Load<AudioClip>( "Audio/SE/" + name, completion );

	const string RootPath = "AdventurePart/";
}
