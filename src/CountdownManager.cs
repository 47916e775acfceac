/*
 * Runs frame-driven timers that call a callback after a delay, either once, a set number of times
 * or forever, on a scene object created on first use. Starting a timer takes a peer from the pool
 * or creates a new one, initialises it, gives it the next id and queues it. LateUpdate moves
 * queued peers into the active list, subtracts the frame time from each one, fires the callbacks
 * that are due and collects finished or cleared peers. Clearing only sets IsRemove; the actual
 * removal happens in a later LateUpdate, after which peers go back to the pool for reuse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 倒计时管理(事件)
/// </summary>
public class CountdownManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance. Unity's null comparison also treats a destroyed component as
    /// null, so Instance then builds a fresh object.
    /// </summary>
    static CountdownManager _instance;
    
    /// <summary>
    /// CountdownManager Instance
    /// </summary>
    public static CountdownManager Instance
    {
        get
        { 
            // Created on first access: a new GameObject named CountdownManager gets this
            // component, so callers never need to place one in a scene.
            if (_instance == null)
            {
                GameObject obj = new GameObject("CountdownManager");
                if (obj != null)
                    _instance = obj.AddComponent<CountdownManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Timers ticked by LateUpdate. Only LateUpdate adds to or removes from this list, so calls
    /// made from callbacks never disturb its iteration.
    /// </summary>
    List<CountdownPeer> countdownPeers = new List<CountdownPeer>(10);
    /// <summary>
    /// Peers found finished or cleared during one LateUpdate pass. They are removed from
    /// countdownPeers after the pass, and this list is emptied each frame.
    /// </summary>
    List<CountdownPeer> countdownPeersByRemove = new List<CountdownPeer>();
    /// <summary>
    /// Pool of finished peers that CreatCountdownPeer reuses before it allocates a new one.
    /// </summary>
    Queue<CountdownPeer> countdownPeersByOld = new Queue<CountdownPeer>(10);
    /// <summary>
    /// Timers started since the last LateUpdate. Holding them here lets a callback start a timer
    /// while countdownPeers is being iterated.
    /// </summary>
    Queue<CountdownPeer> countdownPeersByWillAdd = new Queue<CountdownPeer>();
    /// <summary>
    /// 倒计时的索引下标
    /// </summary>
    static int countdownIndex = 0;
    /// <summary>
    /// 初始化
    /// </summary>
    public void Initial(bool dontDestroSwitch)
    {
        // Optional. Without it the object is destroyed on scene load, and the next Instance access
        // creates a new manager with empty timer lists, while ids keep counting because
        // countdownIndex is static.
        if (dontDestroSwitch)            
            DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="count">循环次数，-1为无限次</param>
    /// <param name="callback">回调方法</param>
    /// <returns>CountdownPeerId</returns>
    public int StartCountdown(float time, int count, System.Action callback, eCountdownType countdownType)
    {
        // CreatCountdownPeer always returns a peer, so the id is the new value of countdownIndex,
        // which is 1 for the first timer.
        var countdownPeer = CreatCountdownPeer(time, count, callback, countdownType);
        if (countdownPeer == null)        
            return -1;
   
        return countdownPeer.Id;
    }
    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="callback">回调方法</param>
    /// <returns>CountdownPeerId</returns>
    public int StartCountdown(float time, System.Action callback, eCountdownType countdownType)
    {
        // A count of 1 fires the callback once and then drops the timer.
        return StartCountdown(time, 1, callback, countdownType);
    }
    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="count">循环次数，-1为无限次</param>
    /// <param name="callback">回调方法</param>
    /// <returns>CountdownPeerId</returns>
    public int StartCountdown(float time, int count, System.Action callback)
    {
        return StartCountdown(time, count, callback, eCountdownType.Unspecified);
    }
    /// <summary>
    /// 开始倒计时
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="callback">回调方法</param>
    /// <returns>CountdownPeerId</returns>
    public int StartCountdown(float time, System.Action callback)
    {
        return StartCountdown(time, 1, callback, eCountdownType.Unspecified);
    }
    /// <summary>
    /// 创建CountdownPeer(倒计时)
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="count">循环次数，-1为无限次</param>
    /// <param name="callback">回调方法</param>
    /// <returns></returns>
    CountdownPeer CreatCountdownPeer(float time, int count, System.Action callback, eCountdownType countdownType)
    {
        // Zero or negative delays become 0.001 seconds, so such a timer normally fires in the
        // first LateUpdate that ticks it, since a frame usually lasts longer than that.
        if (time <= 0)
            time = 0.001f;

        CountdownPeer countdownPeer = null;
        // Initial resets a reused peer completely, so nothing from its previous timer carries over
        // except the isRecovery flag.
        if (countdownPeersByOld != null && countdownPeersByOld.Count > 0)        
            countdownPeer = countdownPeersByOld.Dequeue();
        else         
            countdownPeer = new CountdownPeer();        

        countdownPeer.Initial(time, count, callback, countdownType);
        // Ids rise for every timer started, pooled peers included, so an id kept after its timer
        // ended does not match the reused peer.
        countdownIndex++;
        countdownPeer.Id = countdownIndex;
        // Queued instead of added to countdownPeers directly; the peer starts ticking at the next
        // LateUpdate.
        AddCountdownPeer(countdownPeer);

        return countdownPeer;
    }

    /// <summary>
    /// 清除指定倒计时
    /// </summary>
    public bool ClearById(int id)
    {
        // Negative ids, such as the -1 that StartCountdown returns on failure, are rejected at
        // once.
        if(id >= 0)
        {
            // This only flags the peer, and LateUpdate removes it. The method returns after the
            // first match.
            foreach (var peer in countdownPeers)
            {
                if(peer.Id == id)
                {
                    peer.IsRemove = true;
                    return true;
                }
            }

            // A timer started this frame is still in the queue. Flagging it here makes LateUpdate
            // skip it when it moves the queue, so its callback never runs.
            foreach (var peer in countdownPeersByWillAdd)
            {
                if (peer.Id == id)
                {
                    peer.IsRemove = true;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 清除所有倒计时
    /// </summary>
    public void Clear()
    {
        //清除计时器正在工作的
        foreach (var peer in countdownPeers)        
            peer.IsRemove = true;
        
        //清除计时器将要工作的
        foreach (var peer in countdownPeersByWillAdd)        
            peer.IsRemove = true;        
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {

    }

    /// <summary>
    /// 暂停指定
    /// </summary>
    public void PauseById(int id)
    {

    }
    /// <summary>
    /// 根据计倒计时类型暂停
    /// </summary>
    /// <param name="countdownType"></param>
    public void PauseByType(eCountdownType countdownType)
    {

    }
    /// <summary>
    /// 回复
    /// </summary>
    public void Resume()
    {

    }
    /// <summary>
    /// 根据Id恢复
    /// </summary>
    public void ResumeById(int id)
    {

    }
    /// <summary>
    /// 根据计倒计时类型恢复
    /// </summary>
    public void ResumeByType(eCountdownType countdownType)
    {

    }


    void AddCountdownPeer(CountdownPeer countdownPeer)
    {
        countdownPeersByWillAdd.Enqueue(countdownPeer);
    }
    /// <summary>
    /// Runs after every Update of the frame, so a timer started in Update is moved into the active
    /// list and ticked in that same frame. A timer started from a callback fired here waits until
    /// the next frame.
    /// </summary>
    private void LateUpdate()
    {
        if (countdownPeersByWillAdd.Count>0)
        {
            //增加Peer
            foreach (var peer in countdownPeersByWillAdd)
            {
                // Queued peers that were already cleared are dropped here and are not put back in
                // the pool.
                if (!peer.IsRemove)
                    countdownPeers.Add(peer);
            }

            countdownPeersByWillAdd.Clear();
        }
            
        // The loop bound is fixed before the pass, and countdownPeers is not changed inside it.
        // Removals wait in countdownPeersByRemove until the pass ends.
        if (countdownPeers.Count > 0)
        {
            //遍历倒计时
            for (int i = 0,max = countdownPeers.Count; i < max; i++)
            {
                CountdownPeer countdownPeer = countdownPeers[i];
                if (countdownPeer == null)
                    continue;

                // Peers cleared since the last frame are collected without being ticked or fired.
                if (countdownPeer.IsRemove)
                    countdownPeersByRemove.Add(countdownPeer);
                else
                {
                    // Uses scaled Time.deltaTime, so timers slow down or stop along with
                    // Time.timeScale.
                    countdownPeer.SurplusCountdownTime -= Time.deltaTime;
                    // Any overshoot below zero is discarded, because a restart resets to the full
                    // period. With a 0.5 second timer and a frame that leaves -0.02, the next
                    // firing comes 0.5 seconds after that frame, not 0.48.
                    if (countdownPeer.SurplusCountdownTime <= 0)
                    {
                        // With RepeatCount -1 the callback fires every period until the timer is
                        // cleared.
                        if (countdownPeer.RepeatCount == -1) //无限次
                        {
                            countdownPeer.InvokeCallBack();
                            countdownPeer.RestartByLoop();
                        }
                        else
                        {
                            // Example for count 3: the first expiry takes 3 to 2 and restarts, the
                            // second takes 2 to 1, and the third takes 1 to 0, fires a last time
                            // and removes the timer, for three calls in all. A count of 0 also
                            // fires once, as it becomes -1.
                            countdownPeer.SurplusRepeatCount--;
                            if (countdownPeer.SurplusRepeatCount > 0)
                            {
                                countdownPeer.InvokeCallBack();
                                countdownPeer.RestartByNoLoop();
                            }
                            else
                            {
                                // The callback runs before IsRemove is set. If it clears this same
                                // timer, the flag ends up set either way and the peer leaves the
                                // list this frame.
                                countdownPeer.InvokeCallBack();
                                countdownPeer.IsRemove = true;
                                countdownPeersByRemove.Add(countdownPeer);
                            }
                        }                        
                    }
                }
            }

            if (countdownPeersByRemove != null && countdownPeersByRemove.Count > 0)
            {
                for (int i = 0, max = countdownPeersByRemove.Count; i < max; i++)
                {
                    CountdownPeer countdownPeer = countdownPeersByRemove[i];
                    if (countdownPeer == null)
                        continue;

                    // Initial sets IsAutoRemove to true, so unless it is changed afterwards, each
                    // collected peer leaves the active list.
                    if (countdownPeer.IsRemove || countdownPeer.IsAutoRemove)
                    {
                        countdownPeers.Remove(countdownPeer);
                        // isRecovery starts true and has no public setter, so only a derived class
                        // can keep a finished peer out of the pool.
                        if (countdownPeer.IsRecovery)
                            countdownPeersByOld.Enqueue(countdownPeer);
                    }
                }

                countdownPeersByRemove.Clear();
            }          
        }
    }
}

/// <summary>
/// 倒计时角色
/// </summary>
public class CountdownPeer
{
    protected bool isRecovery = true;
    public CountdownPeer() { }

    private int id;
    /// <summary>
    /// Id
    /// </summary>
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    /// <summary>
    /// 是否正在运行
    /// </summary>
    private bool isRun;
    public bool IsRun
    {
        get { return isRun; }
        set { isRun = value; }
    }
    private bool isAutoRemove;
    ///<summary>
    ///是否自动删除
    ///</summary>
    public bool IsAutoRemove
    {
        get { return isAutoRemove; }
        set { isAutoRemove = value; }
    }
    //是否移除
    private bool isRemove;
    /// <summary>
    /// 是否移除
    /// </summary>
    public bool IsRemove
    {
        get { return isRemove; }
        set { isRemove = value; }
    }

    System.Action callback;
    /// <summary>
    /// 倒计时
    /// </summary>
    private float countdownTime;
    public float CountdownTime
    {
        get { return countdownTime; }
    }
    /// <summary>
    /// 剩余倒计时
    /// </summary>
    private float surplusCountdownTime;
    public float SurplusCountdownTime
    {
        get { return surplusCountdownTime; }
        set { surplusCountdownTime = value; }
    }
    /// <summary>
    /// 剩余重复次数
    /// </summary>
    private int surplusRepeatCount;
    public int SurplusRepeatCount
    {
        get { return surplusRepeatCount; }
        set { surplusRepeatCount = value; }
    }
    /// <summary>
    /// 总共重复次数
    /// </summary>
    private int repeatCount;
    public int RepeatCount
    {
        get { return repeatCount; }
        set { repeatCount = value; }
    }

    eCountdownType countdownType;
    /// <summary>
    /// 是否回收，默认true
    /// </summary>
    public bool IsRecovery
    {
        get { return isRecovery; }
    }

    /// <summary>
    /// 初始CountdownPeer
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="repeatCount">循环次数，-1为无限次</param>
    /// <param name="callback">方法</param>
    public void Initial(float time, int repeatCount,System.Action callback, eCountdownType countdownType)
    {
        this.countdownType = countdownType;
        this.callback = callback;
        this.IsAutoRemove = true;
        this.IsRemove = false;
        this.isRun = true;
        this.countdownTime = time;
        this.surplusCountdownTime = time;
        this.repeatCount = repeatCount;
        this.surplusRepeatCount = repeatCount;
    }
    /// <summary>
    /// 执行回调
    /// </summary>
    public virtual void InvokeCallBack()
    {
        // A null callback is logged instead of invoked, and the timer keeps counting as usual.
        if(callback!=null)
            callback();
        else
            Debug.Log("回调为空");
    }
        
    /// <summary>
    /// 重新倒计时(上一次的逻辑)
    /// </summary>
    public void RestartByLoop()
    {
        // Also restores the remaining count, which keeps it at -1 for infinite timers.
        this.surplusRepeatCount = repeatCount;
        this.surplusCountdownTime = countdownTime;
    }
    /// <summary>
    /// 重新倒计时(此时需重新计数)
    /// </summary>
    public void RestartByNoLoop()
    {
        // Only the time is reset. SurplusRepeatCount keeps the value LateUpdate decremented, so
        // the countdown toward removal continues.
        this.surplusCountdownTime = countdownTime;
    }
    
}
