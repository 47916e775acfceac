/// <summary>
/// String constants: a test handler name and the resource names for question type and question
/// updates.
/// </summary>
public class UpdateResourcesParameter  {

    public const string Test = "gate.gateHandler.test";

#region 答题类型更新
    public const string QuestionType = "QuestionType";
#endregion

#region 问题题库更新
    public const string Question = "Question";
#endregion
}
