/*
 * Builds and refreshes the module-status grid for a selected unit. init must run first: it finds
 * the four content panels and their tab buttons, and every later call indexes them by a ModuleUI's
 * tab number. constructGrid clears the panels and clones one UI template per ModuleUI of the
 * unit's class into its tab's panel. It sizes and places each clone from grid coordinates and
 * attaches a GridElement holding the ModuleData it watches. updateModules then walks the built
 * children of each active panel and repaints health colour, state overlays and type-specific text
 * from that stored data, and when the selected tab ends up hidden, selection moves to a visible
 * tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class GridManagement {
    /// <summary>
    /// Parent holding one template per module UI name; constructGrid clones its children by looking
    /// them up by name.
    /// </summary>
    public static Transform allModulesUI;
    /// <summary>
    /// Index 0 is Weapons, 1 Sensors, 2 Ship&amp;Prop and 3 Command. The first item is the content
    /// panel whose children are the module widgets, and the second is its tab button carrying an
    /// OnOffButton.
    /// </summary>
    public static List<Tuple<GameObject, GameObject>> modulesPanels;

    public static void init() {
        modulesPanels = new List<Tuple<GameObject, GameObject>>();
        allModulesUI = GameObject.Find("Templates/ModulesUI").transform;

        // Insertion order fixes the tab numbers that ModuleUI.getTab values index into.
        modulesPanels.Add(getTabGameObjects("Weapons"));
        modulesPanels.Add(getTabGameObjects("Sensors"));
        modulesPanels.Add(getTabGameObjects("Ship&Prop"));
        modulesPanels.Add(getTabGameObjects("Command"));
    }

    private static Tuple<GameObject, GameObject> getTabGameObjects(string name) {
        return new Tuple<GameObject, GameObject>(GameObject.Find("Canvas/GUI/ModulesStates/" + name), GameObject.Find("Canvas/GUI/ModulesStates/Tabs/" + name));
    }

    public static void constructGrid(DeployedUnit selectedUnit) {
        Class unitClass = selectedUnit.getClass();
        // Every panel is treated as having the size of the first one, and all layout below scales
        // by these two values.
        float panelWidth = modulesPanels[0]._1.GetComponent<RectTransform>().rect.width;
        float panelHeigth = modulesPanels[0]._1.GetComponent<RectTransform>().rect.height;

        //Clean and set all off
        foreach (Tuple<GameObject, GameObject> modulesPanel in modulesPanels) {
            // Removes the previous unit's widgets and hides every tab; the loop below re-shows
            // only tabs that receive at least one widget.
            GameController.deleteAllChildren(modulesPanel._1.transform, false);
            modulesPanel._2.SetActive(false);
        }

        foreach (ModuleUI moduleUI in unitClass.getModulesUI()) {
            modulesPanels[moduleUI.getTab()]._2.SetActive(true);

            // The template is picked by the ModuleUI name, and the clone is later given the same
            // name, which updateModules uses to tell Template widgets apart.
            GameObject gameObjectModule = GameObject.Instantiate(allModulesUI.FindChild(moduleUI.getName()).gameObject, modulesPanels[moduleUI.getTab()]._1.transform);
            RectTransform rectTransform = gameObjectModule.GetComponent<RectTransform>();
            // Grid coordinates become pixels: with a panel 400 wide and a grid 8 cells wide, x = 2
            // gives 2 * 400 / 8 = 100, plus MODULE_BORDER. y is scaled the same way, but the
            // border is subtracted so the inset goes downward.
            rectTransform.localPosition = new Vector3(moduleUI.getX() * panelWidth / Constants.MODULE_GRID_WIDTH + Constants.MODULE_BORDER,
                                                      moduleUI.getY() * panelHeigth / Constants.MODULE_GRID_HEIGHT - Constants.MODULE_BORDER, 0);
            // sizeDelta is relative to the anchors, so the full-grid size is subtracted first.
            // With anchors spanning the panel, a width of 2 out of 8 cells on a 400 panel gives
            // 400 * (2 - 8) / 8 = -300, leaving 100 pixels, and the doubled border trims both
            // sides.
            rectTransform.sizeDelta = new Vector2(panelWidth * (-Constants.MODULE_GRID_WIDTH + moduleUI.getWidth()) / Constants.MODULE_GRID_WIDTH - 2 * Constants.MODULE_BORDER,
                                                  panelHeigth * (-Constants.MODULE_GRID_HEIGHT + moduleUI.getHeight()) / Constants.MODULE_GRID_HEIGHT - 2 * Constants.MODULE_BORDER);

            gameObjectModule.name = moduleUI.getName();
            GridElement element = gameObjectModule.AddComponent<GridElement>();
            // The monitored ModuleData list is kept on the widget so updateModules can refresh it
            // without looking the modules up again.
            element.moduleDatas = getModuleDatas(selectedUnit, moduleUI);

            // Only widgets whose name starts with Template have a Header and numbered Image
            // children; other widgets get just the health colour and the tooltip.
            if (moduleUI.getName().StartsWith("Template")) {
                gameObjectModule.transform.Find("Header").GetComponent<Text>().text = moduleUI.getHeader();

                // Image1 matches moduleDatas[0], Image2 matches moduleDatas[1], and so on;
                // updateModules relies on the same 1-based numbering.
                for (int i = 0; i < element.moduleDatas.Count; i++) {
                    // Having more monitored modules than Image slots is logged, naming the first
                    // module's template, and the extra entries get no image.
                    if (gameObjectModule.transform.Find("Image" + (i + 1)) == null) {
                        Debug.LogError("Image" + (i + 1) + " missing : Number of modules : " + element.moduleDatas.Count + " for " + moduleUI.getName() + " ; "
                                       + element.moduleDatas[0].getTemplate().getUniqueName());
                    } else if (element.moduleDatas[i].getTemplate().getSilhouette() != null) {
                        Transform imageTransform = gameObjectModule.transform.Find("Image" + (i + 1));
                        imageTransform.GetComponent<Image>().sprite = element.moduleDatas[i].getTemplate().getSilhouette();
                        imageTransform.GetComponent<Image>().preserveAspect = true;
                        // The Firing, Offline and Destroyed overlays are parented under the image
                        // by name, so updateModuleGeneral can find them as ImageN/Firing and so
                        // on.
                        addModuleState("Firing", imageTransform, panelWidth, panelHeigth);
                        addModuleState("Offline", imageTransform, panelWidth, panelHeigth);
                        addModuleState("Destroyed", imageTransform, panelWidth, panelHeigth);
                    } else {
                        // With no silhouette the image is hidden and no overlays are added.
                        gameObjectModule.transform.Find("Image" + (i + 1)).GetComponent<Image>().enabled = false;
                    }
                }
            }

            ToolTip tooltip = gameObjectModule.GetComponent<ToolTip>();
            tooltip.text = moduleUI.getDescription();
        }

        // Looks for a tab button that was hidden above while still switched on, meaning the
        // selected tab no longer applies to this unit.
        bool activeGroup = false;
        foreach (Tuple<GameObject, GameObject> modulesPanel in modulesPanels) {
            if (!modulesPanel._2.activeSelf) {
                OnOffButton button = modulesPanel._2.GetComponent<OnOffButton>();
                if (button.state) {
                    activeGroup = true;
                    break;
                }
            }
        }

        if (activeGroup) {
            // Every visible tab button is clicked in order. Each click turns it on, and when the
            // buttons share an OnOffGroup, updateStates turns the others off, so the last visible
            // tab is left selected.
            foreach (Tuple<GameObject, GameObject> modulesPanel in modulesPanels) {
                if (modulesPanel._2.activeSelf) {
                    OnOffButton button = modulesPanel._2.GetComponent<OnOffButton>();
                    button.click();
                }
            }
        }
    }

    /// <summary>
    /// Concatenates the ModuleData of every monitored module name in order; names with no match add
    /// nothing, so the list may be empty.
    /// </summary>
    private static List<ModuleData> getModuleDatas(DeployedUnit selectedUnit, ModuleUI moduleUI) {
        List<ModuleData> moduleDatas = new List<ModuleData>();

        foreach (string modulename in moduleUI.getMonitoredModules()) {
            moduleDatas.AddRange(selectedUnit.getModuleDatas(modulename));
        }

        return moduleDatas;
    }

    /// <summary>
    /// Clones a state overlay from Templates/ModuleStates and starts it hidden. It sizes the
    /// overlay from the panel dimensions, moves it under the image keeping its world position, then
    /// centres it on the image's local origin.
    /// </summary>
    private static void addModuleState(string name, Transform image, float width, float height) {
        GameObject gameObject = GameObject.Instantiate(GameObject.Find("Templates/ModuleStates/" + name), image.parent.parent);
        gameObject.name = name;
        gameObject.SetActive(false);
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(-width / 10, -height / 20);
        gameObject.transform.SetParent(image, true);
        gameObject.transform.localPosition = new Vector3();
    }

    /// <summary>
    /// Intended for repeated calls after constructGrid. It reads only the widgets already built and
    /// skips panels whose content object is inactive.
    /// </summary>
    public static void updateModules(DeployedUnit selectedUnit) {
        foreach (Tuple<GameObject, GameObject> modulesPanel in modulesPanels) {

            if (modulesPanel._1.activeSelf) {
                foreach (Transform moduleTransform in modulesPanel._1.transform) {
                    string modulename = moduleTransform.gameObject.name;
                    GridElement element = moduleTransform.gameObject.GetComponent<GridElement>();

                    // The health colour applies to every widget, while per-module state and text
                    // apply only to Template widgets.
                    updateHealth(moduleTransform.gameObject, element);

                    if (modulename.StartsWith("Template")) {
                        // count is 1-based to match the ImageN, TextN and ListN child names.
                        int count = 1;
                        foreach (ModuleData moduleData in element.moduleDatas) {
                            //General
                            updateModuleGeneral(moduleTransform.gameObject, moduleData, count);

                            //Specific
                            if (moduleData is CIWSModuleData) {
                                // At most one type-specific refresh runs per module, picked by the
                                // first matching runtime type; other types get only the general
                                // overlays.
                                updateModuleCIWS(moduleTransform.gameObject, moduleData, count);
                            } else if (moduleData is FuelTankModuleData) {
                                updateModuleFuelTank(moduleTransform.gameObject, moduleData, count);
                            } else if (moduleData is LauncherModuleData) {
                                updateModuleLauncher(moduleTransform.gameObject, moduleData, count);
                            } else if (moduleData is MissileControlModuleData) {
                                updateModuleMissileControl(moduleTransform.gameObject, moduleData, count);
                            }

                            count++;
                        }

                        // An empty monitored list is logged on every update.
                        if (element.moduleDatas.Count == 0) {
                            Debug.LogWarning("No monitored modules for " + modulename);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The colour reflects total remaining health over total template health: modules at 50 of 100
    /// and 100 of 100 give 150 / 200 = 0.75.
    /// </summary>
    private static void updateHealth(GameObject gameObject, GridElement element) {
        float sumModuleHealth = 0;
        float sumModuleTotalHealth = 0;
        foreach (ModuleData moduleData in element.moduleDatas) {
            sumModuleHealth += moduleData.getHealth();
            sumModuleTotalHealth += moduleData.getTemplate().getHealth();
        }

        gameObject.GetComponent<Image>().color = Util.getColorFromValue(sumModuleHealth / sumModuleTotalHealth);
    }

    private static void updateModuleGeneral(GameObject gameObject, ModuleData moduleData, int count) {
        // While the module fires, the Firing overlay blinks: it is shown when frameCount % 30 is 0
        // to 14 and hidden from 15 to 29.
        gameObject.transform.Find("Image" + count + "/Firing").gameObject.SetActive(moduleData.isFiring() && Time.frameCount % 30 < 15);
        gameObject.transform.Find("Image" + count + "/Destroyed").gameObject.SetActive(moduleData.isDestroyed());
        gameObject.transform.Find("Image" + count + "/Offline").gameObject.SetActive(moduleData.isDisabled());
    }

    private static void updateModuleCIWS(GameObject gameObject, ModuleData moduleData, int count) {
        CIWSModule template = (CIWSModule) moduleData.getTemplate();
        CIWSModuleData data = (CIWSModuleData) moduleData;

        // Shows the ammo left against the template maximum, as in 120 / 500.
        gameObject.transform.Find("Text" + count).gameObject.GetComponent<Text>().text = data.getAmmoLeft() + " / " + template.getMaxAmmo();
    }

    private static void updateModuleFuelTank(GameObject gameObject, ModuleData moduleData, int count) {
        FuelTankModule template = (FuelTankModule) moduleData.getTemplate();
        FuelTankModuleData data = (FuelTankModuleData) moduleData;

        // Fuel left is truncated to an integer before display.
        gameObject.transform.Find("Text" + count).gameObject.GetComponent<Text>().text = "FUEL LEFT : " + (int) data.getFuelLeft() + " / " + template.getFuelQuantity();
    }

    private static void updateModuleLauncher(GameObject gameObject, ModuleData moduleData, int count) {
        LauncherModule template = (LauncherModule) moduleData.getTemplate();
        LauncherModuleData data = (LauncherModuleData) moduleData;

        // Widgets with a ListN child show the weapons ready to launch; the others show NO AMMO in
        // TextN.
        Transform listTransform = gameObject.transform.Find("List" + count);
        if (listTransform != null) {
            // The Weapon row is the prototype: it is fetched before the clear and then cloned once
            // per ready entry with the class name and count. The list is rebuilt this way on every
            // call.
            GameObject obj = listTransform.Find("Weapon").gameObject;

            GameController.deleteAllChildren(listTransform, true);
            foreach (Tuple<Class, int> readyWeapon in data.getReadyToLaunch()) {
                GameObject newObj = GameObject.Instantiate(obj, listTransform);
                newObj.SetActive(true);
                newObj.transform.Find("Name").gameObject.GetComponent<Text>().text = readyWeapon._1.getName();
                newObj.transform.Find("Num").gameObject.GetComponent<Text>().text = readyWeapon._2 + "";
            }
        } else {
            gameObject.transform.Find("Text" + count).gameObject.GetComponent<Text>().text = "NO AMMO";
        }

    }

    private static void updateModuleMissileControl(GameObject gameObject, ModuleData moduleData, int count) {
        MissileControlModule template = (MissileControlModule) moduleData.getTemplate();
        MissileControlModuleData data = (MissileControlModuleData) moduleData;

        // Shows remaining slots against the template's slot count.
        gameObject.transform.Find("Text" + count).gameObject.GetComponent<Text>().text = data.getRemainingSlots() + " / " + template.getSlots() + "";
    }
}
