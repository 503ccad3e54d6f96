/*
 * Checks that LocalizedLabel texts follow LocalizationManager's current language, that a choice
 * made in a LanguagePopup survives CloseGame and Boot, and that unknown languages and ids fall
 * back. Two tests build labels and a popup by hand with the helpers below; the middle test drives
 * the menu's own popups through taps. Translations.Get reads a string in the current language, so
 * expected texts stay English until a switch is made.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job 3: choosing a language switches every label's text to that language's strings.
public class LocalizationTests : GameTest
{
    // A label as the menus hold them: a LocalizedLabel drawing into its TextMesh.
    static LocalizedLabel Label(string id, params string[] args)
    {
        // The GameObject stays inactive while its fields are set. Unity defers a new component's
        // Awake and OnEnable until activation, so the label first runs with its display, id and
        // arguments already in place.
        var go = new GameObject(id);
        go.SetActive(false);
        var display = go.AddComponent<TextMesh>();
        var label = go.AddComponent<LocalizedLabel>();
        // display is not public, so it is set through Scenes.SetField.
        Scenes.SetField(label, "display", display);
        label.localizationId = id;
        label.localizationParams = args;
        go.SetActive(true);
        return label;
    }

    // The language popup as a scene holds it: a flag button per language (eighteen), shown when opened.
    static LanguagePopup Popup()
    {
        var go = new GameObject("LanguagePopup");
        go.SetActive(false);
        var popup = go.AddComponent<LanguagePopup>();
        // The two arrays are parallel: index i pairs a flag sprite with a button. Each button's
        // image, name text and selection object are filled in before the popup is activated.
        popup.flags = new Sprite[18];
        popup.buttons = new LanguageBtn[18];
        for (int i = 0; i < 18; i++)
        {
            popup.flags[i] = new Sprite();
            var button = popup.buttons[i] = Scenes.Add<LanguageBtn>("Language" + i, popup.transform);
            button.langPopup = popup;
            button.image = Scenes.Add<UnityEngine.UI.Image>("Flag", button.transform);
            button.langText = Scenes.Add<UnityEngine.UI.Text>("Name", button.transform);
            button.selection = new GameObject("Selection");
        }
        go.SetActive(true);
        return popup;
    }

    [Fact]
    public void ChoosingALanguageInThePopupSwitchesEveryLabelAndIsKeptForTheNextStart()
    {
        Boot();
        var back = Label("button_back");
        var day = Label("dailyRewards_day", "3");
        Assert.Equal("BACK", back.text);
        var popup = Popup();
        // Index 2 is the German button, as its name text confirms.
        var german = popup.buttons[2];
        Assert.Equal("GERMAN", german.langText.text);
        // SelectLanguage marks the language, and ChooseLang applies it, relabels existing labels
        // and hides the popup.
        german.SelectLanguage();
        popup.ChooseLang();
        Assert.Equal("ZURÜCK", back.text);
        Assert.Equal("TAG 3", day.text);
        // Strings read straight from Translations change as well, not only labels already on
        // screen.
        Assert.Equal("Deine Tagesaufgabe wartet! Fahr los!", Translations.Get("notification_daily"));
        Assert.False(popup.gameObject.activeSelf);

        // After a restart, German is loaded again.
        CloseGame();
        Boot();
        Assert.Equal("ZURÜCK", Label("button_back").text);
        Assert.Empty(Exceptions);
    }

    // The menu's first-visit language popup and the options' language list, touched as a player would.
    [Fact]
    public void GermanFromTheFirstVisitPopupAndEnglishFromTheOptionsSwitchTheMenuLabelsAndAreKept()
    {
        PlayerPrefs.SetString("dailyLastDate", System.DateTime.Now.ToString());
        Boot();
        var mc = MenuController.instance;
        // The first-visit language popup appears by itself after boot, so the test steps until it
        // does.
        StepUntil(() => mc.popupLangTut.activeSelf);
        // The flag tap picks German, and ChooseLang then confirms it.
        Tap(mc.popupLangTut.GetComponent<LanguagePopup>().buttons.First(b => b.lang == "de").gameObject, "Flag");
        Tap(mc.popupLangTut, "ChooseLang");
        Assert.False(mc.popupLangTut.activeSelf);
        Assert.Equal("SPIELEN", PlayLabel(mc));
        CloseGame();
        // Once a language has been chosen, the first-visit popup stays hidden on later starts.
        Boot();
        mc = MenuController.instance;
        Assert.False(mc.popupLangTut.activeSelf);
        Assert.Equal("SPIELEN", PlayLabel(mc));

        Tap(mc.paneMainMenu, "OpenOptions");
        Tap(mc.paneOptions, "ToggleLanguage");
        Assert.True(mc.optionsLanguage.activeSelf);
        Assert.Equal("ZURÜCK", mc.buttonBack.GetComponentInChildren<LocalizedLabel>().text);
        // In the options list, a flag tap alone applies English and closes the list, with no
        // separate confirm.
        Tap(mc.optionsLanguage.GetComponent<LanguagePopup>().buttons.First(b => b.lang == "en").gameObject, "Flag");
        Assert.False(mc.optionsLanguage.activeSelf);
        Assert.Equal("BACK", mc.buttonBack.GetComponentInChildren<LocalizedLabel>().text);
        Assert.Equal("ENGLISH", mc.paneOptions.GetComponent<OptionsController>().lang.text);
        CloseGame();
        Boot();
        Assert.Equal("PLAY", PlayLabel(MenuController.instance));
        Assert.Empty(Exceptions);
    }

    /// <summary>
    /// The play label is the LocalizedLabel under OpenDailyQuest on the main menu.
    /// </summary>
    static string PlayLabel(MenuController mc)
    {
        return mc.paneMainMenu.transform.Find("OpenDailyQuest").GetComponentInChildren<LocalizedLabel>().text;
    }

    [Fact]
    public void UndefinedLanguagesFallBackToEnglishAndMissingStringsShowThePlaceholder()
    {
        Boot();
        var back = Label("button_back");
        LocalizationManager.SwitchTo("de");
        Assert.Equal("ZURÜCK", back.text);
        // pl is not defined, so the current id becomes en and labels return to English.
        LocalizationManager.SwitchTo("pl");
        Assert.Equal("en", LocalizationManager.currentLangId);
        Assert.Equal("BACK", back.text);
        // An unknown id, plain or with arguments, shows the placeholders expected here instead of
        // throwing.
        Assert.Equal("#ARGH", Label("no_such_string").text);
        Assert.Equal("#FOARGH", Label("info_motocycle_power", "1").text);
        Assert.Empty(Exceptions);
    }
}
