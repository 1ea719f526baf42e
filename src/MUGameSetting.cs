/*
 * Loads the GameSetting asset from Resources on first use and exposes its inspector-set options:
 * whether non-CRI stage music is used, an optional debug device id and the selected server API
 * entry. Two further settings, screen lock and push notification, live in static fields that start
 * at int.MaxValue as a not-yet-loaded marker; they are read from MUConfigParam on first access,
 * changed in memory by their setters and written back when Apply runs. Changing the screen lock
 * also updates Screen.orientation right away.
 */
using System;
using PRITALIX;
using UnityEngine;
using PRITALIX.AssetBundle;

public class MUGameSetting : ScriptableObject {
    public const string AssetName = "GameSetting";
    public const string AssetPath = "Assets/Weltavan/Resources/GameSetting.asset";

    private static MUGameSetting s_instance;

    [System.Serializable]
    public struct DebugInfo
    {
        [SerializeField]
        private bool _useDebugDeviceId;

        [SerializeField]
        private int _selectedDeviceId;

        [SerializeField]
        private string[] _deviceIds;

        /// <summary>
        /// Null unless the debug flag is on; otherwise the entry at _selectedDeviceId is taken from
        /// the list through SafeGet.
        /// </summary>
        public string debugDeviceId
        {
            get {
                return _useDebugDeviceId ? _deviceIds.SafeGet(_selectedDeviceId) : null;
            }
        }
    }

    [System.Serializable]
    public class ServerApiInfo
    {
        [System.Serializable]
        public struct ApiDirection
        {
            public string path;
            public string id;
            public string pass;
        }

        [SerializeField]
        private int _selectedApiDirection;

        [SerializeField]
        private ApiDirection[] _apiDirections;

        public ApiDirection apiDirection {
            get {
                return _apiDirections.SafeGet(_selectedApiDirection);
            }
        }

        /// <summary>
        /// インスペクタからApiPathを取得したりしたい時にだすよ
        /// </summary>
        public ApiDirection[] apiDirections {
            get {
                return _apiDirections;
            }
        }

        /// <summary>
        /// 選択中のApiInfo番号
        /// </summary>
        public int selectedApiDirection {
            get {
                return _selectedApiDirection;
            }

            set {
                // Kept inside the array bounds: with three entries, setting 7 stores 2 and setting
                // -1 stores 0.
                _selectedApiDirection = Mathf.Clamp(value, 0, _apiDirections.Length - 1);
            }
        }
    }

    [SerializeField]
    private bool _useNonCRIStageMusic;

    [SerializeField]
    private DebugInfo debugSetting;

    /// <summary>
    /// FormerlySerializedAs lets assets that saved this field as serverApiInfo still load into it.
    /// </summary>
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("serverApiInfo")]
    private ServerApiInfo _serverApiInfo;

    // ゲーム起動後に変更される値
    // LocalStorage設定完了後に初期化

    // スクリーン固定か
    private static int s_screenFixed = int.MaxValue;

    // プッシュ通知の設定
    private static int s_pushNotification = int.MaxValue;

    /// <summary>
    /// ゲーム起動時に初回のみ呼ばれるUpdateScreenFixedを内部呼び出しする
    /// </summary>
    public static bool ScreenFixed {
        get {
            // Any nonzero stored value counts as fixed. On the first read with nothing stored,
            // ReadInt writes and returns 0, so the screen starts with auto-rotation.
            UpdateScreenFixed();
            return s_screenFixed != 0;
        }

        set {
            // The setter does not persist; the value reaches storage only when Apply is called.
            s_screenFixed = value ? 1 : 0;
            UpdateScreenOrientation();
        }
    }

    /// <summary>
    /// 初回起動時のみ保存値を使って初期化
    /// </summary>
    public static void UpdateScreenFixed()
    {
        // The int.MaxValue check makes the load happen once; later calls leave the in-memory value
        // and orientation alone.
        if(s_screenFixed == int.MaxValue) {
            s_screenFixed = MUConfigParam.ReadInt("ScreenFixed");
            UpdateScreenOrientation();
        }
    }
        
    private static void UpdateScreenOrientation()
    {
        // Fixed means landscape-left; unfixed means auto-rotation.
        Screen.orientation = 
        s_screenFixed != 0 ? ScreenOrientation.LandscapeLeft : ScreenOrientation.AutoRotation;
    }

    public static bool PushNotification {
        get {
            // ゲーム呼び出しが早かった場合は読み出しを行う
            if(s_pushNotification == int.MaxValue) {
                s_pushNotification = MUConfigParam.ReadInt("PushNotification");
            }
            return s_pushNotification != 0;
        }

        set {
            // Like ScreenFixed, this changes only the in-memory value until Apply.
            s_pushNotification = value ? 1 : 0;
        }
    }

    /// <summary>
    /// Writes each value that was read or set this session; one never loaded is left as stored.
    /// </summary>
    public static void Apply()
    {
        if(s_screenFixed != int.MaxValue) {
            MUConfigParam.Write("ScreenFixed", s_screenFixed);
        }
        if(s_pushNotification != int.MaxValue) {
            MUConfigParam.Write("PushNotification", s_pushNotification);
        }
    }

    /// <summary>
    /// MUGameSettingのシングルトンインスタンス
    /// </summary>
    public static MUGameSetting instance {
        get {
            // A null result is not cached, so Resources.Load is tried again on each access until
            // the asset is found.
            if(s_instance == null) {
                s_instance = Resources.Load<MUGameSetting>(AssetName);
            }
            return s_instance;
        }
    }

    public bool useNonCRIStageMusic {
        get {
            return _useNonCRIStageMusic;
        }
    }

    public string debugDeviceId {
        get {
            return debugSetting.debugDeviceId;
        }
    }

    public ServerApiInfo.ApiDirection apiDirection {
        get {
            return _serverApiInfo.apiDirection;
        }
    }

    public ServerApiInfo serverApiInfo {
        get {
            return _serverApiInfo;
        }
    }
}
