/*
 * Holds framework settings in a ScriptableObject asset. instance loads the asset from Resources on
 * first access and caches it. If the asset is missing, instance returns null and tries the load
 * again on the next access. Nested classes group the asset bundle options and the cryptography
 * values, and both are exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Framework settings, read from the Resources asset "UUSetting".
/// </summary>
public class UUSetting : ScriptableObject {
	public const string AssetName = "UUSetting";

	private static UUSetting s_instance;

	/// <summary>
	/// The class is serializable so Unity stores it inside the asset and shows it in the inspector;
	/// the private fields with getters let code read the values but not change them.
	/// </summary>
	[System.Serializable]
	public class AssetBundleSetting {
		[SerializeField]
		private bool _encryptStorage;

		[SerializeField]
		private bool _enabledForcedUseCategories;

		[SerializeField]
		private List<string> _forcedUseCategories;

		public bool encryptStorage { get { return _encryptStorage; } }
		public bool enabledForcedUseCategories { get { return _enabledForcedUseCategories; } }
		public List<string> forcedUseCategories { get { return _forcedUseCategories; } }
	}

	[System.Serializable]
	public class CryptographySetting {
		[SerializeField]
		private string _rijndaelPassword;

		[SerializeField]
		private string _rijndaelSalt;

		[SerializeField]
		private string _aesKey;

		public string rijndaelPassword { get { return _rijndaelPassword; } }
		public string rijndaelSalt { get { return _rijndaelSalt; } }
		public string aesKey { get { return _aesKey; } }
	}

	[SerializeField]
	private AssetBundleSetting _assetBundleSetting;

	[SerializeField]
	private CryptographySetting _cryptographySetting;

	[SerializeField]
	private string _androidId;

	public static UUSetting instance {
		get {
			if( s_instance == null ) {
				s_instance = Resources.Load<UUSetting>( AssetName );
			}
			return s_instance;
		}
	}

	public AssetBundleSetting assetBundleSetting { get { return _assetBundleSetting; } }
	public CryptographySetting cryptographySetting { get { return _cryptographySetting; } }
	public string androidId { get { return _androidId; } }
}
