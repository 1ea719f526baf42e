/*
 * Holds a material array set in the Inspector and returns it through materials; ExecuteInEditMode
 * makes the component run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

///////////////////////////////////////////////////////////////////////////////
/// 
/// mulib: system
/// 
/// Renderer では参照できないマテリアルを参照するためのコンポーネントです.
/// 
///////////////////////////////////////////////////////////////////////////////
/// 

[ExecuteInEditMode]

public class MUMaterialFinder : MonoBehaviour
{
	[SerializeField]
	private Material[]		_materials;
	
	public Material[]			materials { get { return _materials; } }
}
