/*
 * Fills a shared status panel on the canvas for the selected deployed unit. init must run first:
 * it turns the GUI on, collects the children of GUI/Statuses as panel templates and finds the
 * module icon and silhouette templates. constructStatus sets up the panel once per selection: it
 * writes the class name, presses the matching speed button and places one icon per module that has
 * a sprite. updateStatus then refreshes the buttons, speed, range and icon colours, reading the
 * module pair that constructStatus stored on each icon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class StatusManagement
{
    private static GameObject templateModuleIcon;
    private static GameObject templateUnitSilhouette;
    /// <summary>
    /// Filled by init in child order; getStatusTemplate reads index 0, so GUI/Statuses needs at
    /// least one child.
    /// </summary>
    private static List<GameObject> statuseTemplates;

    public static void init()
    {
        GameController.GUI.SetActive(true);
        //Retrieve templates
        statuseTemplates = new List<GameObject>();
        foreach (Transform status in GameObject.Find("Canvas").transform.FindChild("GUI/Statuses"))
        {
            statuseTemplates.Add(status.gameObject);
        }
        templateModuleIcon = GameObject.Find("Templates/ModuleIcon");
        // Kept inactive so the template never shows itself; each copy is activated right after
        // Instantiate.
        templateModuleIcon.SetActive(false);
        templateUnitSilhouette = GameObject.Find("Templates/UnitSilhouette");
    }

    private static GameObject getStatusTemplate(ClassType classType)
    {
        if (classType == ClassType.Land) return statuseTemplates[0];
        else return statuseTemplates[0];
    }

    public static void constructStatus(DeployedUnit selectedUnit)
    {
        GameObject template = getStatusTemplate(selectedUnit.getClass().getClassType());
        template.transform.FindChild("UnitClass").GetComponent<Text>().text = selectedUnit.getClass().getName();
        //Setting speed buttons
        int i = 0;
        foreach (Transform speed in template.transform.FindChild("SpeedList"))
        {
            // Only the button at the unit's speed index is clicked; the other buttons are left as
            // they are.
            if (i == selectedUnit.getSpeedButtonIndex())
            {
                speed.gameObject.GetComponent<OnOffButton>().click();
            }
            i++;
        }
        //Setting health
        GameController.deleteAllChildren(template.transform.FindChild("ModulesStatus"), false);
        foreach (Tuple<Module, ModuleData> pair in selectedUnit.getModules())
        {
            if (pair._1.getSprite() != null)
            {
                GameObject module = Object.Instantiate(templateModuleIcon, template.transform.FindChild("ModulesStatus").transform);
                module.SetActive(true);
                // The module position is scaled by the class silhouette scale and the panel width,
                // e.g. position (0.2, 0, -0.1), scale 1 and width 300 give (60, 0, -30), whose x
                // and z become the icon's local x and y.
                Vector pos = pair._2.getPosition() * selectedUnit.getClass().getSilhouetteScale() * template.transform.FindChild("ModulesStatus").GetComponent<RectTransform>().rect.width;
                module.GetComponent<Image>().sprite = pair._1.getSprite();
                module.transform.localPosition = new Vector3(pos.x(), pos.z(), 0);
                module.GetComponent<ModuleBehavior>().module = pair;
            }
        }
    }

    public static void updateStatus(DeployedUnit selectedUnit)
    {
        GameObject template = getStatusTemplate(selectedUnit.getClass().getClassType());
        template.transform.FindChild("ButtonEMCON").GetComponent<OnOffButton>().setState(selectedUnit.isEMCON());
        template.transform.FindChild("ButtonDisplayRadar").GetComponent<OnOffButton>().setState(selectedUnit.isDisplayingRadar());
        template.transform.FindChild("ButtonStop").GetComponent<OnOffButton>().setState(selectedUnit.getPath() == null);
        template.transform.FindChild("SpeedIndicator/SpeedValue/SpeedValueText").GetComponent<Text>().text = (int)selectedUnit.getcurrentSpeed() + "m/s";

        FuelType currentFuel = selectedUnit.getMainFuelType();
        float consumption = selectedUnit.getConsumption(currentFuel) * 1000;
        // The range is shown only when consumption is positive, which also keeps the division
        // below from dividing by zero.
        template.transform.FindChild("RangeIndicator").gameObject.SetActive(consumption > 0);
        // Fuel left is divided by the scaled consumption and multiplied by speed, e.g. fuel 600,
        // consumption 0.003 (×1000 = 3) and speed 15 give 600 / 3 × 15 = 3000 km.
        if (consumption > 0) template.transform.FindChild("RangeIndicator/RangeUnit/RangeUnitText").GetComponent<Text>().text = (int)(selectedUnit.getFuelLeft(currentFuel) / consumption * selectedUnit.getcurrentSpeed()) + " km";
        foreach (Transform moduleGameObject in template.transform.FindChild("ModulesStatus"))
        {
            GameObject go = moduleGameObject.gameObject;
            Tuple<Module, ModuleData> pair = go.GetComponent<ModuleBehavior>().module;
            // The colour comes from current health over the module's full health, so a module at
            // 40 of 80 passes 0.5.
            go.GetComponent<Image>().color = Util.getColorFromValue(pair._2.getHealth() / pair._1.getHealth());
        }


    }

}
