/*
 * Holds everything stored for one recorded show: performer and avatar details, like, fan and cup
 * counts, outfit, makeup, scene and crew choices, and dance order and effect strings. Every field
 * starts with a default, so a new instance is usable at once; the lists start empty except
 * crewSkinIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RecordVideoData
{
    public int showTimesIndex ;
    public SkatingType skatingType = SkatingType.Sole ;
    public string showName = "None" ;
    public string avatarImage = "50head/head_1" ;
    public string avatarImageBoy = "boyHead/boy_001" ;
    public bool isMy ;
    public int likesNum ;
    public int fansNum ;
    public int NumCup ;
    public int crewIndex ;
    public int timeBaseFactor = 60 ;
    /// <summary>
    /// String fields with no meaningful default start empty rather than null, so they can be joined
    /// or compared without a null check.
    /// </summary>
    public string saveTime = string.Empty ;
    public string animController = string.Empty ;
    public string hairColor = "1,1,1,0" ;
    public List<string> allCloths = new List<string>() ;
    public List<string> allBoyCloths = new List<string>() ;
    public List<string> allMakeupTools = new List<string>() ;
    public List<string> sceneModels = new List<string>() ;
    public string CrewClothIndex = string.Empty ;
    /// <summary>
    /// Starts with two zero entries, so indices 0 and 1 already exist on a new record.
    /// </summary>
    public List<int> crewSkinIndex = new List<int> { 0 , 0 };
    public List<int> rolesPosIndex = new List<int>() ;
    public List<int> animOrderIndex = new List<int>() ;
    public List<string> danceEffectData = new List<string>() ;
    public string preViewTexturePath = string.Empty ;
    public List<string> morphData = new List<string>() ;
    public List<int> cheerAudioList = new List<int>() ;
    public bool isNew = true ;
    public string FlagPath = string.Empty ;

    /// <summary>
    /// Writes a short summary to the Unity console as warnings; only allCloths is reported as a
    /// count, and the other lists are joined into the message as they are.
    /// </summary>
    public void DebugDatas() {
        Debug.LogWarning("allCloths " + allCloths.Count);
        
        Debug.LogWarning("sceneModels " + sceneModels);
        
        Debug.LogWarning("animOrderIndex " + animOrderIndex);
        
        Debug.LogWarning("danceEffectData " + danceEffectData);
    }
}
