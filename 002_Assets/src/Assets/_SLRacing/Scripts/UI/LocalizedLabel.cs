/*
 * Shows a localized string on a font label. The Refresh overloads store a text id and optional
 * format arguments, run the base refresh, then look the id up and write the result to the display.
 */
using UnityEngine;

public class LocalizedLabel : FontLabel
{
    public string localizationId; // локализация заголовка
    public string[] localizationParams; // параметры локализации заголовка
    string setText;
    public string text { get { return display.text; } set { display.text = value; } }

    public override void Refresh() // обновить лэйбл
    {
        base.Refresh();

        RefreshText();
    }

    public void Refresh(string id) // обновить лэйбл
    {
        localizationId = id;
        Refresh();
    }

    public void Refresh(string id, params string[] locParams) // обновить лэйбл
    {
        localizationId = id;
        localizationParams = locParams;
        Refresh();
    }

    private void RefreshText()
    {
        LocalizedText _locText = LocalizationManager.Get(localizationId);

        // An id the manager can't find leaves the #ARGH marker on the label.
        if (_locText != null)
        {
            // localizationParams must not be null here; with zero parameters the stored text is
            // shown unchanged.
            if (localizationParams.Length == 0)
            {
				setText = _locText.text;
				display.text = setText;
            }
            else 
            {
                try
                {
                    // The text works as a format string; e.g. "Lap {0}" with {"3"} shows "Lap 3".
                    // Too few arguments throw and show #FOARGH.
                    display.text = string.Format(_locText.text, localizationParams);
                }
                catch (System.Exception) 
                {
                    display.text = "#FOARGH";
                }
            }
        }
         else
            display.text = "#ARGH";
    }

    void EditorRefresh()
    {
    }

    string GetTag()
    {
        return "[LocalizedLabel] ";
    }

}
