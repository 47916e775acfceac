/*
 * Shows a chain of tutorial steps defined by serialized CourseProperty entries, each placing a
 * four-piece mask, a highlight circle, a rectangle, a talk box and a finger pointer. Open looks up
 * a step by id and lays out every part from its data. Update then waits for a mouse release inside
 * the step's click rectangle and calls NextEvent, which opens nextCourseId or closes the course.
 * CloseEvent clears courseId and plays the "Close" animation, and CloseFinish hides the parts. The
 * current step is looked up again on each use through GetCourseProperty, so courseId is the state
 * that links these calls.
 */
using System;
using UnityEngine;

/// <summary>
/// 教程管理器
/// </summary>
public class CourseManager : MonoBehaviour
{
    /// <summary>
    /// 教程实例
    /// </summary>
    public static CourseManager Instance;
    /// <summary>
    /// 教程属性集合
    /// </summary>
    [SerializeField]
    private CourseProperty[] coursePropertys;
    /// <summary>
    /// 教程精灵集合
    /// </summary>
    [SerializeField]
    private tk2dBaseSprite[] courseSprites;
    /// <summary>
    /// 教程文本集合
    /// </summary>
    [SerializeField]
    private tk2dDynamicText[] courseTexts;
    /// <summary>
    /// 教程动画
    /// </summary>
    [SerializeField]
    private Animation contextAnimation;
    /// <summary>
    /// 教程遮罩
    /// </summary>
    [SerializeField]
    private GameObject courseMask;
    /// <summary>
    /// 教程遮罩上
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite maskTop;
    /// <summary>
    /// 教程遮罩下
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite maskBottom;
    /// <summary>
    /// 教程遮罩左侧
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite maskLeft;
    /// <summary>
    /// 教程遮罩右侧
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite maskRight;
    /// <summary>
    /// 教程圆环
    /// </summary>
    [SerializeField]
    private GameObject courseCircle;
    /// <summary>
    /// 教程矩形
    /// </summary>
    [SerializeField]
    private tk2dSlicedSprite courseRectangle;
    /// <summary>
    /// 对话框
    /// </summary>
    [SerializeField]
    private GameObject talkBox;
    /// <summary>
    /// 对话文本
    /// </summary>
    [SerializeField]
    private tk2dDynamicText textTalk;
    /// <summary>
    /// 教程指示物
    /// </summary>
    [SerializeField]
    private GameObject courseFinger;
    /// <summary>
    /// 教程Id
    /// </summary>
    [SerializeField]
    private string courseId;
    /// <summary>
    /// 当前透明度
    /// </summary>
    private float currentAlpha;
    /// <summary>
    /// 目标透明度
    /// </summary>
    private float targetAlpha = 204;
    /// <summary>
    /// 开始透明度
    /// </summary>
    private float beginAlpha;
    /// <summary>
    /// 更新透明度开关
    /// </summary>
    private bool updateAlphaSwitch;
    /// <summary>
    /// 当前速度
    /// </summary>
    private float currentVelocity;
    /// <summary>
    /// 更新时间
    /// </summary>
    private float updateTime = 0.5f;

    /// <summary>
    /// 圆形尺寸
    /// </summary>
    private Vector2 circleSize = new Vector2(269, 269);
    /// <summary>
    /// 圆形偏移
    /// </summary>
    private Vector2 circleOffset = new Vector2(0, 0.5f);
    /// <summary>
    /// 遮罩上方偏移
    /// </summary>
    private Vector2 maskOffsetByTop = new Vector2(0, 0);
    /// <summary>
    /// 遮罩下方偏移
    /// </summary>
    private Vector2 maskOffsetByBottom = new Vector2(0, 0);
    /// <summary>
    /// 遮罩左边偏移
    /// </summary>
    private Vector2 maskOffsetByLeft = new Vector2(0, 0);
    /// <summary>
    /// 遮罩右边偏移
    /// </summary>
    private Vector2 maskOffsetByRight = new Vector2(0, 0);     

    private void Awake()
    {
        // Instance is overwritten by whichever CourseManager wakes last.
        Instance = this;
    }

    /// <summary>
    /// 打开
    /// </summary>
    /// <param name="courseId">教程Id</param>
    public void Open(string courseId)
    {
        // The step's own data places each part it uses; an id with no step closes the course, as
        // NextEvent does.
        this.courseId = courseId;
        CourseProperty courseProperty = GetCourseProperty(courseId);
        if (courseProperty == null)
        {
            CloseEvent();
            return;
        }
        // invokeFinishSwitch is set here and cleared again for every step by Reset.
        courseProperty.invokeFinishSwitch = true;

        CourseMaskProperty maskProperty = courseProperty.maskProperty;
        courseMask.SetActive(maskProperty.useSwitch);
        // Each mask piece sits at the step's position plus its offset plus a manager offset; for
        // example, topPosition (0, 300) with topOffset (0, 10) and the zero maskOffsetByTop gives
        // (0, 310).
        SetMask(maskTop, maskProperty.topSize, maskProperty.topPosition + maskProperty.topOffset + maskOffsetByTop);
        SetMask(maskBottom, maskProperty.bottomSize, maskProperty.bottomPosition + maskProperty.bottomOffset + maskOffsetByBottom);
        SetMask(maskLeft, maskProperty.leftSize, maskProperty.leftPosition + maskProperty.leftOffset + maskOffsetByLeft);
        SetMask(maskRight, maskProperty.rightSize, maskProperty.rightPosition + maskProperty.rightOffset + maskOffsetByRight);

        // The circle sprite is circleSize across, so it is scaled to the step's size.
        courseCircle.SetActive(courseProperty.circleProperty.useSwitch);
        // circleOffset lifts the circle half a unit above its configured position.
        courseCircle.transform.localPosition = courseProperty.circleProperty.circlePosition + circleOffset;
        // Example: a step circle of 538 x 269 against the 269 x 269 sprite gives a scale of (2, 1,
        // 1).
        courseCircle.transform.localScale = new Vector3(courseProperty.circleProperty.circleSize.x / circleSize.x, courseProperty.circleProperty.circleSize.y / circleSize.y, 1);

        courseRectangle.gameObject.SetActive(courseProperty.rectangleProperty.useSwitch);
        courseRectangle.dimensions = courseProperty.rectangleProperty.rectangleSize;
        courseRectangle.transform.localPosition = courseProperty.rectangleProperty.rectanglePosition;

        talkBox.SetActive(courseProperty.talkBoxProperty.useSwitch);
        talkBox.transform.localPosition = courseProperty.talkBoxProperty.talkBoxPosition;
        // The text is set even when the talk box is hidden, so it always matches the current step.
        textTalk.SetText(courseProperty.talkBoxProperty.talkBoxContext);

        courseFinger.SetActive(courseProperty.fingerProperty.useSwitch);
        courseFinger.transform.localPosition = courseProperty.fingerProperty.fingerPosition;
        // fingerAngle turns the pointer around the z axis, in degrees.
        courseFinger.transform.localEulerAngles = new Vector3(0, 0, courseProperty.fingerProperty.fingerAngle);
    }

    /// <summary>
    /// 设置遮罩
    /// </summary>
    private void SetMask(tk2dSlicedSprite mask, Vector2 maskSize, Vector2 maskPosition)
    {
        mask.dimensions = maskSize;
        mask.transform.localPosition = maskPosition;
    }

    /// <summary>
    /// 获取教程属性
    /// </summary>
    /// <returns>教程属性</returns>
    /// <param name="courseId">教程Id</param>
    public CourseProperty GetCourseProperty(string courseId)
    {        
        // Linear search where the first matching step wins, so duplicate ids hide later entries;
        // Equals is called on each stored id, so stored ids must not be null, and an empty
        // courseId only matches a step whose id is empty.
        for (int i = 0; i < coursePropertys.Length; i++)
        {
            if (coursePropertys[i].courseId.Equals(courseId))
            {          
                return coursePropertys[i];            
            }
        }
        return null;         
    }

    /// <summary>
    /// 下一个事件
    /// </summary>
    private void NextEvent()
    {
        // courseId still names the step being left, so its nextCourseId decides whether another
        // step opens or the course ends.
        if (GetCourseProperty(courseId) != null)
        {
            if (string.IsNullOrEmpty(GetCourseProperty(courseId).nextCourseId) == false)
            {
                Open(GetCourseProperty(courseId).nextCourseId);
            }
            else
            {
                CloseEvent();
            }
        }
        else
        {
            CloseEvent();
        }
    }

    /// <summary>
    /// 关闭事件
    /// </summary>
    private void CloseEvent()
    {
        // Only a step marked lastCourseSwitch turns its course type off in LocalDataManager;
        // closing from any other step leaves the stored switch as it was.
        if (GetCourseProperty(courseId) != null)
        {
            if (GetCourseProperty(courseId).lastCourseSwitch)
            {
                LocalDataManager.SetCourseSwitch(GetCourseProperty(courseId).courseType, false);
            }
        }
        // With courseId empty, Update's lookup returns null, so clicks stop advancing the course
        // until Open is called again.
        courseId = string.Empty;
        contextAnimation.Play("Close");
    }

    /// <summary>
    /// 关闭完成
    /// </summary>
    private void CloseFinish()
    {
        // Hides every part regardless of the step's own switches, leaving the view blank until the
        // next Open.
        courseMask.gameObject.SetActive(false);
        courseCircle.gameObject.SetActive(false);
        courseRectangle.gameObject.SetActive(false);
        talkBox.gameObject.SetActive(false);
        courseFinger.gameObject.SetActive(false);
    }

    private void Update()
    {
        // Only the release of the left button is tested, once per frame.
        if (Input.GetMouseButtonUp(0))
        {
            if(GetCourseProperty(courseId) != null)
            {
                Vector2 clickPosition = GetCourseProperty(courseId).clickProperty.clickPosition;
                Vector2 clickSize = GetCourseProperty(courseId).clickProperty.clickSize;

                Vector2 mousePosition = ResolutionManager.GetMousePosition();
                // Strict inside test of a rectangle centred on clickPosition: with clickPosition
                // (100, 50) and clickSize (40, 20), x must lie in (80, 120) and y in (40, 60), so
                // a release exactly on an edge does nothing.
                if(mousePosition.x > (clickPosition.x - clickSize.x / 2) && mousePosition.x < (clickPosition.x + clickSize.x /2) &&
                   mousePosition.y > (clickPosition.y - clickSize.y / 2) && mousePosition.y < (clickPosition.y + clickSize.y /2))
                {
                    NextEvent(); 
                }
            } 
        }
    }

    /// <summary>
    /// 更新透明度
    /// </summary>
    private void UpdaetAlpha()
    {
        if(updateAlphaSwitch)
        {
            // SmoothDamp eases currentAlpha toward targetAlpha over roughly updateTime seconds,
            // carrying currentVelocity between calls.
            currentAlpha = Mathf.SmoothDamp(currentAlpha, targetAlpha, ref currentVelocity, updateTime);
            updateAlphaSwitch = (currentAlpha == targetAlpha);

            for (int i = 0; i < courseSprites.Length; i++)
            {                
                // Only the alpha channel changes; each sprite and text keeps its own red, green
                // and blue.
                courseSprites[i].color = new Color(courseSprites[i].color.r, courseSprites[i].color.g, courseSprites[i].color.b, 
                                                      currentAlpha);
            }
            for (int i = 0; i < courseTexts.Length; i++)
            {
                courseTexts[i].SetColor(new Color(courseTexts[i].GetColor().r, courseTexts[i].GetColor().g,                                                                   
                                                      courseTexts[i].GetColor().b, currentAlpha));
            }
        }
    }

    /// <summary>
    /// 重置教程
    /// </summary>
    public void Reset()
    {
        // Runs only while the stored course switch reads false; it then switches the PVP and PVE
        // tutorials back on, clears invokeFinishSwitch on every step, and closes as CloseEvent
        // does but without the lastCourseSwitch check.
        if (LocalDataManager.GetCourseSwitch() == false)
        {
            LocalDataManager.SetCourseSwitch(eCourseType.PVP, true);
            LocalDataManager.SetCourseSwitch(eCourseType.PVE, true);
                        
            foreach (var COURSE_PROPERTY in coursePropertys)
            {
                COURSE_PROPERTY.invokeFinishSwitch = false;
            }
            courseId = string.Empty;    
            contextAnimation.Play("Close");            
        }         
    }
}
