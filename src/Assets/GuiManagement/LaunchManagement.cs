/*
 * Builds and refreshes the launch and command panels of a selected unit as five tab/panel pairs:
 * units in flight, units ready, units on deck, stored classes that can be prepared, and commands.
 * init must run first to locate the panels. constructLaunchAndCommand rebuilds everything.
 * updateLaunchAndCommand, intended for repeated calls, rebuilds the three unit lists only when
 * their contents change and then refreshes labels, buttons and counters in place. Each list widget
 * caches the units it shows, and after a rebuild updateTabs moves the selection off a tab that
 * became hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class LaunchManagement {
    private static Transform allTemplates;
    /// <summary>
    /// Index 0 is InFlight, 1 Ready, 2 Deck, 3 Storage and 4 Command. The first item is the content
    /// panel and the second is its tab button with an OnOffButton.
    /// </summary>
    private static List<Tuple<GameObject, GameObject>> panelsAndButtons;

    public static void init() {
        allTemplates = GameObject.Find("Templates/Launch&Command").transform;

        panelsAndButtons = new List<Tuple<GameObject, GameObject>>();
        panelsAndButtons.Add(getPanel("InFlight"));
        panelsAndButtons.Add(getPanel("Ready"));
        panelsAndButtons.Add(getPanel("Deck"));
        panelsAndButtons.Add(getPanel("Storage"));
        panelsAndButtons.Add(getPanel("Command"));
        // The GUI is hidden only after the lookups, since GameObject.Find does not return inactive
        // objects.
        GameController.GUI.SetActive(false);
    }

    private static Tuple<GameObject, GameObject> getPanel(string name) {
        return new Tuple<GameObject, GameObject>(GameObject.Find("Canvas/GUI/Launch&Command/" + name), GameObject.Find("Canvas/GUI/Launch&Command/Tabs/" + name));
    }

    public static void constructLaunchAndCommand(DeployedUnit selectedUnit) {
        //Clean and set all off
        foreach (Tuple<GameObject, GameObject> panelAndButton in panelsAndButtons) {
            GameController.deleteAllChildren(panelAndButton._1.transform, false);
            panelAndButton._2.SetActive(false);
        }

        //In flight
        GameController.deleteAllChildren(panelsAndButtons[0]._1.transform, false);
        // The cached list is reset because the children were just deleted; a stale cache could
        // equal the current units and make reconstructInFlight skip the rebuild. An empty unit
        // list then matches the empty cache and leaves the tab hidden.
        panelsAndButtons[0]._1.GetComponent<DeployedListBehaviour>().units = new List<DeployedUnit>();
        reconstructInFlight(selectedUnit, panelsAndButtons[0]._1.GetComponent<DeployedListBehaviour>());

        //Ready
        GameController.deleteAllChildren(panelsAndButtons[1]._1.transform, false);
        panelsAndButtons[1]._1.GetComponent<UnitListBehaviour>().units = new List<StoredUnit>();
        // Index 1 selects the ready units and 2 the deck units.
        reconstructReadyOrDeck(selectedUnit, panelsAndButtons[1]._1.GetComponent<UnitListBehaviour>(), 1);

        //Deck
        GameController.deleteAllChildren(panelsAndButtons[2]._1.transform, false);
        panelsAndButtons[2]._1.GetComponent<UnitListBehaviour>().units = new List<StoredUnit>();
        reconstructReadyOrDeck(selectedUnit, panelsAndButtons[2]._1.GetComponent<UnitListBehaviour>(), 2);

        //Storage
        GameController.deleteAllChildren(panelsAndButtons[3]._1.transform, false);
        // Storage rows, one per launchable class, are rebuilt on every construct;
        // updateLaunchAndCommand only refreshes them.
        GameObject template = allTemplates.transform.Find("Multiple").gameObject;
        int count = 0;
        foreach (Class launchedClass in selectedUnit.getClass().getLaunchedClasses()) {
            panelsAndButtons[3]._2.SetActive(true);
            GameObject gameObjectModule = GameObject.Instantiate(template, panelsAndButtons[3]._1.transform);
            gameObjectModule.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0); //Preserve aspect ratio
            // Rows stack downward by their own height: with 40-pixel rows, the third row (count 2)
            // sits at y = -80.
            gameObjectModule.transform.localPosition = new Vector3(0, -count * gameObjectModule.GetComponent<RectTransform>().rect.height);
            gameObjectModule.transform.Find("Name").GetComponent<Text>().text = launchedClass.getName();

            gameObjectModule.transform.Find("Loadout").GetComponent<Dropdown>().ClearOptions();
            // Options are added in loadout order, so a dropdown index maps back through getLoadout
            // in updateLaunchAndCommand.
            foreach (Loadout loadout in launchedClass.getLoadouts()) {
                gameObjectModule.transform.Find("Loadout").GetComponent<Dropdown>().options.Add(new Dropdown.OptionData(loadout.getName()));
            }
            gameObjectModule.transform.Find("Loadout").GetComponent<Dropdown>().RefreshShownValue();
            gameObjectModule.GetComponent<LaunchBehaviour>().launchedClass = launchedClass;
            // Each row starts with an empty loadout, and the dropdown choice replaces it on the
            // next update.
            gameObjectModule.GetComponent<LaunchBehaviour>().loadout = Loadout.empty();

            count++;
        }

        //Command
        panelsAndButtons[4]._2.SetActive(false);
        GameController.deleteAllChildren(panelsAndButtons[4]._1.transform, false);

        // Only helicopter classes get the Command tab, holding a single Land widget.
        if (selectedUnit.getClass().getClassType() == ClassType.Helicopter) {
            panelsAndButtons[4]._2.SetActive(true);

            GameObject landTemplate = allTemplates.transform.Find("Land").gameObject;
            GameObject gameObjectModule = GameObject.Instantiate(landTemplate, panelsAndButtons[4]._1.transform);
            gameObjectModule.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0); //Preserve aspect ratio
            gameObjectModule.transform.localPosition = new Vector3(0, 0);
        }

        // Runs once at the end so the selection moves off any tab hidden during the rebuild.
        updateTabs();
    }


    /// <summary>
    /// If a hidden tab button is still switched on, clicks the first visible tab button so it takes
    /// over; with no visible tab, nothing changes. Keeping the other buttons off relies on the
    /// buttons' OnOffGroup.
    /// </summary>
    private static void updateTabs() {
        bool activeGroup = false;
        foreach (Tuple<GameObject, GameObject> modulesPanel in panelsAndButtons) {
            if (!modulesPanel._2.activeSelf) {
                OnOffButton button = modulesPanel._2.GetComponent<OnOffButton>();
                if (button.state) {
                    activeGroup = true;
                    break;
                }
            }
        }

        if (activeGroup) {
            foreach (Tuple<GameObject, GameObject> modulesPanel in panelsAndButtons) {
                if (modulesPanel._2.activeSelf) {
                    OnOffButton button = modulesPanel._2.GetComponent<OnOffButton>();
                    button.click();
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Compares the units as sets, so a change in order alone does not trigger a rebuild. When the
    /// bird set differs, the cache gets a copy of the list, old rows are removed, and one row per
    /// bird is stacked like the storage rows.
    /// </summary>
    private static void reconstructInFlight(DeployedUnit selectedUnit, DeployedListBehaviour currentList) {
        List<DeployedUnit> units = selectedUnit.getBirds();

        if (new HashSet<DeployedUnit>(units).SetEquals(currentList.units)) {
            return;
        }

        // The tab is hidden first and re-shown inside the loop, so it stays hidden when there are
        // no birds.
        panelsAndButtons[0]._2.SetActive(false);
        currentList.units = new List<DeployedUnit>(units);
        GameObject template = allTemplates.transform.Find("InFlight").gameObject;
        GameController.deleteAllChildren(panelsAndButtons[0]._1.transform, false);
        int count = 0;
        foreach (DeployedUnit deployedUnit in currentList.units) {
            panelsAndButtons[0]._2.SetActive(true);
            GameObject gameObjectModule = GameObject.Instantiate(template, panelsAndButtons[0]._1.transform);
            gameObjectModule.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0); //Preserve aspect ratio
            gameObjectModule.transform.localPosition = new Vector3(0, -count * gameObjectModule.GetComponent<RectTransform>().rect.height);
            gameObjectModule.transform.Find("Name").GetComponent<Text>().text = deployedUnit.getClass().getName();
            count++;
        }
        updateTabs();
    }

    /// <summary>
    /// Uses the same rebuild scheme as reconstructInFlight for stored units. Index 1 reads the
    /// ready units and any other value reads the deck units, and each row keeps its StoredUnit in
    /// SingleLaunchBehaviour for later refreshes.
    /// </summary>
    private static void reconstructReadyOrDeck(DeployedUnit selectedUnit, UnitListBehaviour currentList, int index) {
        List<StoredUnit> units = index == 1 ? selectedUnit.getUnitsReady() : selectedUnit.getUnitsOnDeck();

        if (new HashSet<StoredUnit>(units).SetEquals(currentList.units)) {
            return;
        }

        panelsAndButtons[index]._2.SetActive(false);
        currentList.units = new List<StoredUnit>(units);
        GameObject template = allTemplates.transform.Find("Single").gameObject;
        GameController.deleteAllChildren(panelsAndButtons[index]._1.transform, false);
        int count = 0;
        foreach (StoredUnit storedUnit in currentList.units) {
            panelsAndButtons[index]._2.SetActive(true);
            GameObject gameObjectModule = GameObject.Instantiate(template, panelsAndButtons[index]._1.transform);
            gameObjectModule.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0); //Preserve aspect ratio
            gameObjectModule.transform.localPosition = new Vector3(0, -count * gameObjectModule.GetComponent<RectTransform>().rect.height);
            gameObjectModule.transform.Find("Name").GetComponent<Text>().text = storedUnit.getClass().getName();
            gameObjectModule.GetComponent<SingleLaunchBehaviour>().stored = storedUnit;
            count++;
        }
        updateTabs();
    }

    /// <summary>
    /// The lists are rebuilt first so the per-row refresh below walks rows that match the current
    /// units; panels whose content object is inactive are skipped.
    /// </summary>
    public static void updateLaunchAndCommand(DeployedUnit selectedUnit) {
        reconstructInFlight(selectedUnit, panelsAndButtons[0]._1.GetComponent<DeployedListBehaviour>());
        reconstructReadyOrDeck(selectedUnit, panelsAndButtons[1]._1.GetComponent<UnitListBehaviour>(), 1);
        reconstructReadyOrDeck(selectedUnit, panelsAndButtons[2]._1.GetComponent<UnitListBehaviour>(), 2);

        //Ready
        if (panelsAndButtons[1]._1.activeSelf) {
            foreach (Transform storedUnit in panelsAndButtons[1]._1.transform) {
                SingleLaunchBehaviour behaviour = storedUnit.gameObject.GetComponent<SingleLaunchBehaviour>();

                // Ready rows never show Preparing, and the loadout label falls back to Empty when
                // no loadout is set.
                storedUnit.Find("Preparing").gameObject.SetActive(false);
                storedUnit.Find("Loadout/Text").GetComponent<Text>().text = behaviour.stored.getCurrentLoadout() == null ? "Empty" : behaviour.stored.getCurrentLoadout().getName();
            }
        }

        //Deck
        if (panelsAndButtons[2]._1.activeSelf) {
            foreach (Transform storedUnit in panelsAndButtons[2]._1.transform) {
                SingleLaunchBehaviour behaviour = storedUnit.gameObject.GetComponent<SingleLaunchBehaviour>();

                // Deck rows keep Launch disabled and blink Preparing, 15 frames on and 15 off,
                // while the unit is being loaded.
                storedUnit.Find("Launch").GetComponent<Button>().interactable = false;
                storedUnit.Find("Preparing").gameObject.SetActive(behaviour.stored.isBeingLoaded() && Time.frameCount % 30 < 15);
                storedUnit.Find("Loadout/Text").GetComponent<Text>().text = behaviour.stored.getCurrentLoadout() == null ? "Empty" : behaviour.stored.getCurrentLoadout().getName();
            }
        }

        //Storage
        if (panelsAndButtons[3]._1.activeSelf) {
            foreach (Transform storedUnit in panelsAndButtons[3]._1.transform) {
                LaunchBehaviour behaviour = storedUnit.gameObject.GetComponent<LaunchBehaviour>();
                int number = selectedUnit.getNumberInStorage(behaviour.launchedClass);

                storedUnit.Find("Left/Text").gameObject.GetComponent<Text>().text = "LEFT : " + number;

                // The selected count is clamped to the range 0 to number: with 3 left, a choice of
                // 5 becomes 3, and with none left it becomes 0.
                behaviour.max = number;
                behaviour.currentNumber = Mathf.Max(Mathf.Min(behaviour.currentNumber, behaviour.max), 0);
                // An empty message means preparation is allowed; otherwise the message disables
                // Stepup and becomes its tooltip. The check uses the loadout stored by the
                // previous update, since the dropdown is read afterwards.
                String prepareMessage = selectedUnit.canPrepareMessage(behaviour.launchedClass, behaviour.currentNumber, behaviour.loadout);
                storedUnit.Find("Stepup").GetComponent<Button>().interactable = prepareMessage == "";
                storedUnit.Find("Stepup").GetComponent<ToolTip>().text = prepareMessage;
                storedUnit.Find("Number/Display/Text").GetComponent<Text>().text = "" + behaviour.currentNumber;
                // Minus is enabled above 1, and plus is enabled below the stock count.
                storedUnit.Find("Number/-").GetComponent<Button>().interactable = (behaviour.currentNumber > 1);
                storedUnit.Find("Number/+").GetComponent<Button>().interactable = (behaviour.currentNumber < number);

                int selectedValue = storedUnit.Find("Loadout").gameObject.GetComponent<Dropdown>().value;
                // The dropdown index is mapped back to a loadout by position, matching the order
                // in which options were added.
                behaviour.loadout = behaviour.launchedClass.getLoadout(selectedValue);
            }
        }
    }
}
