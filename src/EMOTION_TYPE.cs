/// <summary>
/// Two emotion kinds with fixed values: TALK is 0 and ANGER is 1.
/// </summary>
public enum EMOTION_TYPE
{
	TALK = 0,
	ANGER = 1,
}
