/// <summary>
/// スキルの効果.
/// </summary>
public class MUSkillEfficacy {
}
