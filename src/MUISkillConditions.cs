/// <summary>
/// Read-only inputs: charaId, the stage star attribute, and the passive and active skill
/// efficacies.
/// </summary>
public interface MUISkillConditions {
	MUChara.ID charaId { get; }
	MUStarAttr stageStarAttr { get; }
	MUSkillEfficacy passiveSkillEfficacy { get; }
	MUSkillEfficacy activeSkillEfficacy { get; }
}
