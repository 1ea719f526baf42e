/*
 * Shows a single feather effect for one gacha item, choosing which child feather to show from the
 * rarity. Instantiate runs Awake at once but Start only later, so an Init called right after
 * instantiating takes effect before Start. OnComplete then destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

public class MUCostumeGachaFeather : MonoBehaviour {
	public Animator animator;
	public GameObject[] feathers;

	[SerializeField]
	UnityEngine.ParticleSystemRenderer cross;
	private int _rarity = 1;

	public void Init(int rarity = 1)
	{
		_rarity = rarity;
	}
	// Use this for initialization
	void Start () {
		for (int i = 0; i < feathers.Length; i++) {
			var obj = feathers[i];
			obj.SetActive(false);
		}
		int index;
		// Rarity 4 shows child 2, rarity 3 shows child 1, and anything else shows child 0, so
		// `feathers` needs at least three entries.
		if (_rarity == 4) {
			index = 2;
		}else if (_rarity == 3) {
			index = 1;
		}else {
			index = 0;
		}
		feathers[index].SetActive(true);
	}

	// Update is called once per frame
	void Update () {

	}

	void OnComplete()
	{
		Destroy(gameObject);
	}

#region エフェクト
	void Awake()
	{
		ConnectShader(cross, "Mobile/Particles/Additive");
	}
	void ConnectShader(ParticleSystemRenderer psr, string shaderName)
	{
		var mat = psr.material;
		if (mat != null) {
			var shader = Shader.Find(shaderName);
			if (shader) {
				psr.material.shader = shader;
			}
		}
	}

	void ConnectShader(GameObject obj, string shaderName)
	{
		var mat = obj.GetComponent<Image>().material;
		if (mat != null) {
			var shader = Shader.Find(shaderName);
			if (shader) {
				mat.shader = shader;
			}
		}
	}
#endregion
}
