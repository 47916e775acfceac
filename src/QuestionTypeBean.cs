/*
 * Serializable question category: id, name, brief, and current and maximum level and experience.
 */
using System;

[Serializable]
public class QuestionTypeBean {
    public string typeId;
    public string typeName;
    public string typeBrief;
    public int currentLevel;
    public int maxLevel;
    public int currentExperience;
    public int maxExperience;

    public QuestionTypeBean() {
    }
}
