/// <summary>
/// ステージに置くオブジェクトの基底.
/// </summary>
public class MUACStageObject : UUMonoBehaviour
{
	protected virtual void Awake()
	{
	}
}
