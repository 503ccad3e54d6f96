/*
 * Fills the sibling TextMesh with a fixed localized string picked in the Inspector. Awake looks up
 * the TextMesh, matches the text enum value, and copies the field of the same name from
 * Lang.instance into it. OnEnable can repeat that lookup, so the label shows the current Lang
 * values each time the object is re-enabled.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add a TextMesh along with this component, so GetComponent in Awake
/// finds one.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class GetLocalizedString : MonoBehaviour
{
    /// <summary>
    /// Selects which Lang.instance field is shown; each case below reads the field that has the
    /// same name as the enum value.
    /// </summary>
    public LocalizedString text;

    /// <summary>
    /// When false, the text is set only once per component lifetime, because Unity calls Awake only
    /// once.
    /// </summary>
    public bool initializeOnEnable = false;

    private void OnEnable()
    {
        // Unity calls Awake before the first OnEnable, so with this flag set the text is assigned
        // twice on first activation and once more on every later enable.
        if (initializeOnEnable)
        {
            Awake();
        }
    }

    /// <summary>
    /// Lang.instance must be assigned before this runs, because every case of the switch reads from
    /// it.
    /// </summary>
    private void Awake()
    {
        TextMesh textMesh = GetComponent<TextMesh>();

        // Pairs that differ only in case, such as steering and steeringCapital or restart and
        // restartCapital, are separate Lang fields, so each enum value has to name the field with
        // the intended capitalisation.
        switch (text)
        {
            case LocalizedString.logIn:
                textMesh.text = Lang.instance.logIn;
                break;
            case LocalizedString.loading:
                textMesh.text = Lang.instance.loading;
                break;
            case LocalizedString.dailyRewards:
                textMesh.text = Lang.instance.dailyRewards;
                break;
            case LocalizedString.claim:
                textMesh.text = Lang.instance.claim;
                break;
            case LocalizedString.extraCar:
                textMesh.text = Lang.instance.extraCar;
                break;
            case LocalizedString.followUs:
                textMesh.text = Lang.instance.followUs;
                break;
            // The string is copied as is and no amount is formatted into it, so any number shown
            // for get100, get800 or andGet200 comes from the Lang field itself.
            case LocalizedString.get100:
                textMesh.text = Lang.instance.get100;
                break;
            case LocalizedString.settings:
                textMesh.text = Lang.instance.settings;
                break;
            case LocalizedString.play:
                textMesh.text = Lang.instance.play;
                break;
            case LocalizedString.music:
                textMesh.text = Lang.instance.music;
                break;
            case LocalizedString.sound:
                textMesh.text = Lang.instance.sound;
                break;
            case LocalizedString.graphics:
                textMesh.text = Lang.instance.graphics;
                break;
            case LocalizedString.steer:
                textMesh.text = Lang.instance.steer;
                break;
            case LocalizedString.acceleration:
                textMesh.text = Lang.instance.acceleration;
                break;
            case LocalizedString.doubleCash:
                textMesh.text = Lang.instance.doubleCash;
                break;
            case LocalizedString.doublesEarnedCash:
                textMesh.text = Lang.instance.doublesEarnedCash;
                break;
            case LocalizedString.noMoreAds:
                textMesh.text = Lang.instance.noMoreAds;
                break;
            case LocalizedString.doubleCashNoAds:
                textMesh.text = Lang.instance.doubleCashNoAds;
                break;
            case LocalizedString.watchMovie:
                textMesh.text = Lang.instance.watchMovie;
                break;
            case LocalizedString.get800:
                textMesh.text = Lang.instance.get800;
                break;
            case LocalizedString.upgrades:
                textMesh.text = Lang.instance.upgrades;
                break;
            case LocalizedString.speed:
                textMesh.text = Lang.instance.speed;
                break;
            case LocalizedString.steeringCapital:
                textMesh.text = Lang.instance.steeringCapital;
                break;
            case LocalizedString.brakingCapital:
                textMesh.text = Lang.instance.brakingCapital;
                break;
            case LocalizedString.paint:
                textMesh.text = Lang.instance.paint;
                break;
            case LocalizedString.tires:
                textMesh.text = Lang.instance.tires;
                break;
            case LocalizedString.speedAcc:
                textMesh.text = Lang.instance.speedAcc;
                break;
            case LocalizedString.steering:
                textMesh.text = Lang.instance.steering;
                break;
            case LocalizedString.braking:
                textMesh.text = Lang.instance.braking;
                break;
            case LocalizedString.choose:
                textMesh.text = Lang.instance.choose;
                break;
            case LocalizedString.oneLine:
                textMesh.text = Lang.instance.oneLine;
                break;
            case LocalizedString.twoLine:
                textMesh.text = Lang.instance.twoLine;
                break;
            case LocalizedString.timeChallenge:
                textMesh.text = Lang.instance.timeChallenge;
                break;
            case LocalizedString.freeMode:
                textMesh.text = Lang.instance.freeMode;
                break;
            case LocalizedString.dailyQuest:
                textMesh.text = Lang.instance.dailyQuest;
                break;
            case LocalizedString.bestScore:
                textMesh.text = Lang.instance.bestScore;
                break;
            case LocalizedString.freeModeCapital:
                textMesh.text = Lang.instance.freeModeCapital;
                break;
            case LocalizedString.trafficDensity:
                textMesh.text = Lang.instance.trafficDensity;
                break;
            case LocalizedString.ok:
                textMesh.text = Lang.instance.ok;
                break;
            case LocalizedString.back:
                textMesh.text = Lang.instance.back;
                break;
            case LocalizedString.locations:
                textMesh.text = Lang.instance.locations;
                break;
            case LocalizedString.suburbs:
                textMesh.text = Lang.instance.suburbs;
                break;
            case LocalizedString.desert:
                textMesh.text = Lang.instance.desert;
                break;
            case LocalizedString.snow:
                textMesh.text = Lang.instance.snow;
                break;
            case LocalizedString.nightCity:
                textMesh.text = Lang.instance.nightCity;
                break;
            case LocalizedString.rememberBrake:
                textMesh.text = Lang.instance.rememberBrake;
                break;
            case LocalizedString.over100text:
                textMesh.text = Lang.instance.over100text;
                break;
            case LocalizedString.continueText:
                textMesh.text = Lang.instance.continueText;
                break;
            case LocalizedString.combo:
                textMesh.text = Lang.instance.combo;
                break;
            case LocalizedString.tutorial:
                textMesh.text = Lang.instance.tutorial;
                break;
            case LocalizedString.followIntructions:
                textMesh.text = Lang.instance.followIntructions;
                break;
            case LocalizedString.options:
                textMesh.text = Lang.instance.options;
                break;
            case LocalizedString.restart:
                textMesh.text = Lang.instance.restart;
                break;
            case LocalizedString.mainMenu:
                textMesh.text = Lang.instance.mainMenu;
                break;
            case LocalizedString.lights:
                textMesh.text = Lang.instance.lights;
                break;
            case LocalizedString.horn:
                textMesh.text = Lang.instance.horn;
                break;
            case LocalizedString.congratulations:
                textMesh.text = Lang.instance.congratulations;
                break;
            case LocalizedString.nearHits:
                textMesh.text = Lang.instance.nearHits;
                break;
            case LocalizedString.score:
                textMesh.text = Lang.instance.score;
                break;
            case LocalizedString.overallDistance:
                textMesh.text = Lang.instance.overallDistance;
                break;
            case LocalizedString.over100Speed:
                textMesh.text = Lang.instance.over100Speed;
                break;
            case LocalizedString.wrongWay:
                textMesh.text = Lang.instance.wrongWay;
                break;
            case LocalizedString.total:
                textMesh.text = Lang.instance.total;
                break;
            case LocalizedString.doubleCashNoAdsForever:
                textMesh.text = Lang.instance.doubleCashNoAdsForever;
                break;
            case LocalizedString.doubleCashNow:
                textMesh.text = Lang.instance.doubleCashNow;
                break;
            case LocalizedString.watchVideo:
                textMesh.text = Lang.instance.watchVideo;
                break;
            case LocalizedString.extraCash:
                textMesh.text = Lang.instance.extraCash;
                break;
            case LocalizedString.twitScore:
                textMesh.text = Lang.instance.twitScore;
                break;
            case LocalizedString.andGet200:
                textMesh.text = Lang.instance.andGet200;
                break;
            case LocalizedString.restartCapital:
                textMesh.text = Lang.instance.restartCapital;
                break;
            case LocalizedString.garage:
                textMesh.text = Lang.instance.garage;
                break;
            case LocalizedString.newRecord:
                textMesh.text = Lang.instance.newRecord;
                break;
            case LocalizedString.twitterSharingFailed:
                textMesh.text = Lang.instance.twitterSharingFailed;
                break;
            case LocalizedString.ridingOver100:
                textMesh.text = Lang.instance.ridingOver100;
                break;
            // Any value without a case, such as an integer cast to LocalizedString outside its
            // defined values, throws here and stops Awake before the text is set.
            default:
                throw new System.Exception("Unknown enum value, make sure you've properly implemented all texts!");
        }
    }
}
