/*
 * Supplies animation clip names for a dressup character through one shared static instance.
 * GetNextAnimData is meant to be polled: it returns null on two calls out of three and a randomly
 * picked pose clip name on every third.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using strange.extensions.signal.impl;
using TabTale;

public class DressupAnimationData{
    /// <summary>
    /// The instance.
    /// </summary>
    public static readonly DressupAnimationData instance = new DressupAnimationData();

    private List<string> m_basicData;
    private List<string> m_PoseData;
    private int random_count = 2;   // 每次随机急性动作时的执行次数
    private int oldIndex = -1;      // 记录上次的播放动作
    /// <summary>
    /// Initializes a new instance of the <see cref="DressupAnimationData"/> class.
    /// </summary>
    public DressupAnimationData() {
        m_basicData = new List<string>() { "com_standby0" };
        m_PoseData = new List<string>() { "du_pose01"};
    }
    // 得到下一个运动的动画
    public string GetNextAnimData(){
        
        // With random_count starting at 2, the first call drops it to 1 and the second to 0, both
        // returning null. The third call finds 0, resets the counter to 2 and returns a pose, so
        // the cycle repeats every three calls.
        if(random_count <= 0){
            random_count = 2;
            // The upper bound of the integer Random.Range is exclusive, so the index always lands
            // inside m_PoseData. With the single pose it is always 0.
            int index =  Random.Range(0, m_PoseData.Count);
            return m_PoseData[index];
        }else{
            random_count--;
        return null;
        }
    }
}
