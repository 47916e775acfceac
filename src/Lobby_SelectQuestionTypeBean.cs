/*
 * Plain data holder for one question type, filled by Lobby_SelectQuestionTypeManager from the
 * server reply.
 */
using UnityEngine;
using Joker;

public class Lobby_SelectQuestionTypeBean
{
    public string typeId;
    public string typeName;
    public string typeBrief;
    public int typeCurrentLevel;
    public int typeMaxLevel;
    public int typeCurrentExperience;
    public int typeMaxExperience;
}
