/// <summary>
/// Plain holder of per-race counters, with one-wheel driving stored as a float.
/// </summary>
public class DailyRaceStats {
    public int overallDistance;
    public int nearHits;
    public float oneWheelDriving;
    public int wrongWay;
}
