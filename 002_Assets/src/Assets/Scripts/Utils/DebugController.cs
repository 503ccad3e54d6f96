/*
 * Measures the frame rate over 0.1-second windows, but Awake destroys the object that holds this
 * component. Its weather, language and GUI fields are not used by the code here.
 */
using UnityEngine;

public class DebugController : MonoBehaviour
{
    private enum Weather
    {
        Rain,
        Snow,
        None
    }

    public GUIStyle customButton;

    public int UnlockedLevels;
    public bool unlockLevels;

    bool disableRest = false;

    int m_frameCounter;

    float m_timeCounter;
    float m_lastFramerate;

    float m_refreshTime = 0.1f;

    Weather currentWeather;
    bool langActive = false;

    float scaledWidth
    {
        get
        {
            return Screen.width / 1600f;
        }
    }

    float scaledHeight
    {
        get
        {
            return Screen.height / 900f;
        }
    }

    void Awake()
    {
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_timeCounter < m_refreshTime)
        {
            m_timeCounter += Time.deltaTime;
            m_frameCounter++;
        }
        else
        {
            // The rate is frames counted divided by time counted. For example, 6 frames over 0.1
            // seconds gives 60. The frame that does this calculation is not counted.
            m_lastFramerate = m_frameCounter / m_timeCounter;
            m_frameCounter = 0;
            m_timeCounter = 0.0f;
        }
    }
}
