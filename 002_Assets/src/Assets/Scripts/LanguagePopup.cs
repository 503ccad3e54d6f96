/*
 * Fills a fixed array of language buttons each time the popup is enabled. Slot 0 is always US
 * English and slot 1 is UK English or the system language. The rest follow the order in langList.
 * SetBtn maps a language number to a flag, a code and a label, and ShortLangToInt maps a code back
 * to that number. SelectLanguage keeps a single button highlighted. ChooseLang saves that choice
 * and hides the popup, and the resulting OnDisable opens the daily screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LanguagePopup : MonoBehaviour {
    public LanguageBtn[] buttons;
    public Sprite[] flags;
    /// <summary>
    /// -1 means no button is highlighted; SelectLanguage and OnDisable both test for it.
    /// </summary>
    public int selectedLangBtn = -1;
    /// <summary>
    /// Language numbers in the order they fill slots 2 onward; OnEnable empties it while filling,
    /// so it is rebuilt there.
    /// </summary>
    private List<int> langList = new List<int> { 
        1, 2, 13, 9, 8, 14, 6, 4, 5, 11, 
        12, 10, 7, 3, 0, 15, 16, 17
     };
    private string selectedLang = string.Empty;
    /// <summary>
    /// Number of buttons filled: the list's remaining count plus the two fixed slots, e.g. 18 - 2 +
    /// 2 = 18, so buttons and flags need at least 18 entries.
    /// </summary>
    private int langCount;
    private void OnEnable() {
        // A previous enable removed every entry, so the list is rebuilt before removing from it
        // again.
        this.langList = new List<int> { 
            1, 2, 13, 9, 8, 14, 6, 4, 5, 11, 
            12, 10, 7, 3, 0, 15, 16, 17
         };
        // btnNum equals the array index, so SelectLanguage(btnNum) can index straight back into
        // buttons.
        for (int i = 0; i < this.buttons.Length; i++) {
            this.buttons[i].btnNum = i;
        }
        // For either English system code, both English variants take the first two slots.
        if (LanguageController.systemLangShort == "en" || LanguageController.systemLangShort == "en2") {
            this.SetBtn(0, 1);
            this.langList.Remove(1);
            this.SetBtn(1, 2);
            this.langList.Remove(2);
            this.langCount = this.langList.Count + 2;
            for (int i = 2; i < this.langCount; i++) {
                this.SetBtn(i, this.langList[0]);
                this.langList.RemoveAt(0);
            }
            return;
        }
        // For any other system code, slot 1 shows the system language; an unknown code maps to 0
        // and shows Vietnamese there.
        this.SetBtn(0, 1);
        this.langList.Remove(1);
        this.SetBtn(1, this.ShortLangToInt(LanguageController.systemLangShort));
        this.langList.Remove(this.ShortLangToInt(LanguageController.systemLangShort));
        this.langCount = this.langList.Count + 2;
        for (int i = 2; i < this.langCount; i++) {
            // Each pass takes the head of the list, e.g. for "de" (13) slot 2 gets UK English (2),
            // then Italian (9), then Polish (8).
            this.SetBtn(i, this.langList[0]);
            this.langList.RemoveAt(0);
        }
    }
    private void OnDisable() {
        // The daily screen opens only after a button has been selected and only while the main
        // menu controller exists.
        if (this.selectedLangBtn != -1 && MenuController.instance != null) {
            MenuController.instance.ShowDaily();
        }
    }
    public void SetBtn(int btnNum, int langNum) {
        // Flags are indexed by language number, so the sprite order must match the cases below.
        this.buttons[btnNum].image.sprite = this.flags[langNum];
        switch (langNum) {
            case 0:
                this.buttons[btnNum].lang = "vn";
                this.buttons[btnNum].langText.text = "VIETNAMESE";
                break;
            case 1:
                this.buttons[btnNum].lang = "en";
                this.buttons[btnNum].langText.text = "US ENGLISH";
                break;
            case 2:
                this.buttons[btnNum].lang = "en2";
                this.buttons[btnNum].langText.text = "UK ENGLISH";
                break;
            case 3:
                this.buttons[btnNum].lang = "tr";
                this.buttons[btnNum].langText.text = "TURKISH";
                break;
            case 4:
                this.buttons[btnNum].lang = "pt";
                this.buttons[btnNum].langText.text = "PORTUGUESE";
                break;
            case 5:
                this.buttons[btnNum].lang = "ru";
                this.buttons[btnNum].langText.text = "RUSSIAN";
                break;
            case 6:
                this.buttons[btnNum].lang = "es";
                this.buttons[btnNum].langText.text = "SPANISH";
                break;
            case 7:
                this.buttons[btnNum].lang = "th";
                this.buttons[btnNum].langText.text = "THAI";
                break;
            case 8:
                this.buttons[btnNum].lang = "pl";
                this.buttons[btnNum].langText.text = "POLISH";
                break;
            case 9:
                this.buttons[btnNum].lang = "it";
                this.buttons[btnNum].langText.text = "ITALIAN";
                break;
            case 10:
                this.buttons[btnNum].lang = "id";
                this.buttons[btnNum].langText.text = "INDONESIAN";
                break;
            case 11:
                this.buttons[btnNum].lang = "hu";
                this.buttons[btnNum].langText.text = "HUNGARIAN";
                break;
            case 12:
                this.buttons[btnNum].lang = "nl";
                this.buttons[btnNum].langText.text = "DUTCH";
                break;
            case 13:
                this.buttons[btnNum].lang = "de";
                this.buttons[btnNum].langText.text = "GERMAN";
                break;
            case 14:
                this.buttons[btnNum].lang = "fr";
                this.buttons[btnNum].langText.text = "FRENCH";
                break;
            case 15:
                this.buttons[btnNum].lang = "brazil";
                this.buttons[btnNum].langText.text = "BRAZILIAN";
                break;
            case 16:
                this.buttons[btnNum].lang = "jap";
                this.buttons[btnNum].langText.text = "JAPANESE";
                break;
            case 17:
                this.buttons[btnNum].lang = "kor";
                this.buttons[btnNum].langText.text = "KOREAN";
                break;
        }
        // Init runs after lang is set so that its saved-language check sees the new code.
        this.buttons[btnNum].Init();
    }
    /// <summary>
    /// Inverse of SetBtn's switch; any code not listed falls through and returns 0.
    /// </summary>
    public int ShortLangToInt(string shortLang) {
        int result = 0;
        switch (shortLang) {
            case "vn":
                result = 0;
                break;
            case "en":
                result = 1;
                break;
            case "en2":
                result = 2;
                break;
            case "tr":
                result = 3;
                break;
            case "pt":
                result = 4;
                break;
            case "ru":
                result = 5;
                break;
            case "es":
                result = 6;
                break;
            case "th":
                result = 7;
                break;
            case "pl":
                result = 8;
                break;
            case "it":
                result = 9;
                break;
            case "id":
                result = 10;
                break;
            case "hu":
                result = 11;
                break;
            case "nl":
                result = 12;
                break;
            case "de":
                result = 13;
                break;
            case "fr":
                result = 14;
                break;
            case "brazil":
                result = 15;
                break;
            case "jap":
                result = 16;
                break;
            case "kor":
                result = 17;
                break;
        }
        return result;
    }
    public void SelectLanguage(int btnNum) {
        // Clears the previous highlight; LanguageBtn.SelectLanguage turns its own highlight back
        // on afterwards, so reselecting the same button keeps it lit.
        if (this.selectedLangBtn != -1) {
            this.buttons[this.selectedLangBtn].Unselect();
        }
        this.selectedLangBtn = btnNum;
        this.selectedLang = this.buttons[btnNum].lang;
    }
    public void ChooseLang() {
        // Does nothing until a button is selected; deactivating the popup then triggers OnDisable.
        if (this.selectedLang != string.Empty) {
            PlayerPrefs.SetString("lang", this.selectedLang);
            PlayerPrefs.Save();
            LocalizationManager.SwitchTo(LanguageController.LangVal(this.selectedLang));
            gameObject.SetActive(false);
        }
    }
}
