/*
 * A button in the language list. Init highlights it in options mode when its code matches the
 * saved "lang" preference. SelectLanguage reports to the owning popup and shows the highlight.
 * ChooseLanguage switches localization, saves the code and then returns to the menu, or pauses the
 * game if no menu controller exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LanguageBtn : MonoBehaviour {
    public LanguagePopup langPopup;
    public string lang;
    public UnityEngine.UI.Text langText;
    public UnityEngine.UI.Image image;
    public GameObject selection;
    public int btnNum;
    public bool options = false;
    public void Init() {
        if (this.options) {
            // An empty code never matches, even when no language has been saved yet, so the button
            // stays unselected.
            if (this.lang != string.Empty && this.lang == PlayerPrefs.GetString("lang", string.Empty)) {
                this.SelectLanguage();
            } else {
                this.Unselect();
            }
        }
    }
    public void SelectLanguage() {
        this.langPopup.SelectLanguage(this.btnNum);
        this.selection.SetActive(true);
    }
    public void Unselect() {
        this.selection.SetActive(false);
    }
    public void ChooseLanguage() {
        LocalizationManager.SwitchTo(LanguageController.LangVal(this.lang));
        LocalizationManager.langPrefs = LanguageController.LangVal(this.lang);
        PlayerPrefs.SetString("lang", this.lang);
        PlayerPrefs.Save();
        if (MenuController.instance != null) {
            MenuController.instance.Back();
        } else if (GameInterface.instance != null) {
            GameInterface.instance.Pause();
        }
    }
}
