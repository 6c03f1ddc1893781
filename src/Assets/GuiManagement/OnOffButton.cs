/*
 * Toggle button that recolours a Unity Button for its on and off states and, through an optional
 * OnOffGroup, shows or hides a linked tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnOffButton : MonoBehaviour {
    public Color onColor;
    public Color onHoverColor;
    public Color onClickedColor;
    public Color offColor;
    public Color offHoverColor;
    public Color offClickedColor;

    public bool state;
    public OnOffGroup group;
    public GameObject tab;

    /// <summary>
    /// Applies the colours for the Inspector state and registers with the group, so grouping takes
    /// effect only after Start runs.
    /// </summary>
    void Start() {
        setState(state);

        if (group != null) {
            group.addButton(this);
        }
    }

    public void click() {
        setState(!state);

        if (group != null) {
            group.updateStates(this);
        }
    }

    /// <summary>
    /// ColorBlock is a struct, so the copy is edited and then assigned back.
    /// </summary>
    public void setState(bool newState) {
        state = newState;
        ColorBlock colors = gameObject.GetComponent<Button>().colors;
        colors.normalColor = state ? onColor : offColor;
        colors.highlightedColor = state ? onHoverColor : offHoverColor;
        colors.pressedColor = state ? onClickedColor : offClickedColor;
        gameObject.GetComponent<Button>().colors = colors;
    }
}
