/*
 * Keeps a set of OnOffButtons mutually exclusive and matches each button's tab visibility to its
 * state.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnOffGroup : MonoBehaviour {
    public bool atLeastOneUnabled = true;
    private List<OnOffButton> buttons = new List<OnOffButton>();

    public void addButton(OnOffButton button) {
        buttons.Add(button);
    }

    /// <summary>
    /// Turns off every button except the caller and shows only the tabs of buttons left on. If that
    /// leaves none on and atLeastOneUnabled is set, the caller is switched back on, so a selected
    /// button cannot be clicked off.
    /// </summary>
    public void updateStates(OnOffButton caller) {
        bool atLeastOneEnabled = false;
        foreach (OnOffButton button in buttons) {
            if (button.state && button != caller) {
                button.setState(false);
            }
            if (button.state) {
                atLeastOneEnabled = true;
            }

            if (button.tab != null) {
                button.tab.SetActive(button.state);
            }
        }

        if (!atLeastOneEnabled && atLeastOneUnabled) {
            caller.setState(true);
            if (caller.tab != null) {
                caller.tab.SetActive(true);
            }
        }
    }
}
