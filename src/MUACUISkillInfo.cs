using UnityEngine;

/// <summary>
/// ヘッダーのスキル情報.
/// </summary>
public class MUACUISkillInfo : MonoBehaviour
{
}
