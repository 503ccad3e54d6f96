/*
 * Writes text entries to a per-day file in the persistent data folder and times the current race.
 * The first Logger to wake becomes the shared instance and is kept across scene loads. StartRace
 * stamps the start time that both RaceDuration and every log header read.
 */
using UnityEngine;
using System;
using System.IO;


/// <summary>
/// Logger.
/// </summary>
public class Logger : MonoBehaviour 
{
    
    static Logger s_Instance;
    int _RaceID;
    DateTime _RaceStart;
    string filePath;
    
    
    #region Properties
    
    public static Logger Instance
    {
        get { return s_Instance; }
    }
    
    
    public TimeSpan RaceDuration
    {
        get 
        { 
            
            // Until StartRace is called the start is still MinValue, so the duration is reported
            // as zero.
            if(_RaceStart == DateTime.MinValue) return default(TimeSpan);
            else return DateTime.Now - _RaceStart;
        }
    }
    

    #endregion
    
    
    
    #region Instance methods
    
    void Awake()
    {
        if(s_Instance == null) s_Instance = this;
        
        DontDestroyOnLoad(gameObject);
    }


    public void StartRace()
    {
        _RaceStart = DateTime.Now;
    }
    
    
    public void Log(string text)
    {
        if(Instance == null) return;
        
        filePath = Application.persistentDataPath + "/" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
        // The ID is incremented on every Log call, so each entry gets the next number, not each
        // race; e.g. the third call in a session is headed Race ID 3.
        text = string.Format("Race ID {0} [{1}] [{2}]\n", ++_RaceID, Global.playModeType.ToString(), _RaceStart.ToString("T")) + text;
        
        if(File.Exists(filePath)) File.AppendAllText(filePath, text);
        else File.WriteAllText(filePath, text);
    }
    
    #endregion
}
