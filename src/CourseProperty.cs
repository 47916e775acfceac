using System;
using UnityEngine;

/// <summary>
/// 教程属性
/// </summary>
[Serializable]
public class CourseProperty
{
    /// <summary>
    /// 教程Id
    /// </summary>
    public string courseId;
    /// <summary>
    /// 遮罩属性
    /// </summary>
    public CourseMaskProperty maskProperty;
    /// <summary>
    /// 圆圈属性
    /// </summary>
    public CourseCircleProperty circleProperty;
    /// <summary>
    /// 矩形属性
    /// </summary>
    public CourseRectangleProperty rectangleProperty;
    /// <summary>
    /// 对话框属性
    /// </summary>
    public CourseTalkBoxProperty talkBoxProperty;
    /// <summary>
    /// 手指属性
    /// </summary>
    public CourseFingerProperty fingerProperty;
    /// <summary>
    /// 点击属性
    /// </summary>
    public CourseClickProperty clickProperty;
    /// <summary>
    /// 下一个教程Id
    /// </summary>
    public string nextCourseId;
    /// <summary>
    /// 教程类型
    /// </summary>
    public eCourseType courseType;
    /// <summary>
    /// 最后一个教程开关
    /// </summary>
    public bool lastCourseSwitch;
    /// <summary>
    /// 调用完成开关
    /// </summary>
    public bool invokeFinishSwitch;
}

/// <summary>
/// 遮罩属性
/// </summary>
[Serializable]
public class CourseMaskProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 顶部尺寸
    /// </summary>
    public Vector2 topSize;
    /// <summary>
    /// 顶部位置
    /// </summary>
    public Vector2 topPosition;
    /// <summary>
    /// 顶部偏移
    /// </summary>
    public Vector2 topOffset;
    /// <summary>
    /// 底部尺寸
    /// </summary>
    public Vector2 bottomSize;
    /// <summary>
    /// 底部位置
    /// </summary>
    public Vector2 bottomPosition;
    /// <summary>
    /// 底部偏移
    /// </summary>
    public Vector2 bottomOffset;
    /// <summary>
    /// 左侧尺寸
    /// </summary>
    public Vector2 leftSize;
    /// <summary>
    /// 左侧位置
    /// </summary>
    public Vector2 leftPosition;
    /// <summary>
    /// 左侧偏移
    /// </summary>
    public Vector2 leftOffset;
    /// <summary>
    /// 右侧尺寸
    /// </summary>
    public Vector2 rightSize;
    /// <summary>
    /// 右侧位置
    /// </summary>
    public Vector2 rightPosition;
    /// <summary>
    /// 右侧偏移
    /// </summary>
    public Vector2 rightOffset;
}

/// <summary>
/// 圆圈属性
/// </summary>
[Serializable]
public class CourseCircleProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 圆圈尺寸
    /// </summary>
    public Vector2 circleSize;
    /// <summary>
    /// 圆圈位置
    /// </summary>
    public Vector2 circlePosition;
}

/// <summary>
/// 矩形属性
/// </summary>
[Serializable]
public class CourseRectangleProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 矩形尺寸
    /// </summary>
    public Vector2 rectangleSize;
    /// <summary>
    /// 矩形位置
    /// </summary>
    public Vector2 rectanglePosition;
}

/// <summary>
/// 对话框属性
/// </summary>
[Serializable]
public class CourseTalkBoxProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 对话框尺寸
    /// </summary>
    public Vector2 talkBoxSize;
    /// <summary>
    /// 对话框位置
    /// </summary>
    public Vector2 talkBoxPosition;
    /// <summary>
    /// 对话框文本
    /// </summary>
    public string talkBoxContext;
}

/// <summary>
/// 手指属性
/// </summary>
[Serializable]
public class CourseFingerProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 手指尺寸
    /// </summary>
    public Vector2 fingerSize;
    /// <summary>
    /// 手指位置
    /// </summary>
    public Vector2 fingerPosition;
    /// <summary>
    /// 手指角度
    /// </summary>
    public float fingerAngle;
}

/// <summary>
/// 点击属性
/// </summary>
[Serializable]
public class CourseClickProperty
{
    /// <summary>
    /// 使用开关
    /// </summary>
    public bool useSwitch;
    /// <summary>
    /// 点击尺寸
    /// </summary>
    public Vector2 clickSize;
    /// <summary>
    /// 点击位置
    /// </summary>
    public Vector2 clickPosition;
}
