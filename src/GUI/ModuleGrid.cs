using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// The static class used for creating modules.
/// If modifing here do not forget to modify in module script.
/// </summary>
public abstract class ModuleGrid
{
    // The reference to the modules UI prefab
    public static GameObject modulesUI;
    // The tabbed panels for the modules
    public static GameObject[] modulesPanels;

    // Generating the modules UI
    public static void constructModules(Class unitClass)
    {
        // Get the panel width and height
        float width = modulesPanels[0].GetComponent<RectTransform>().rect.width;
        // Every tab is sized from the first panel, so all tabs are assumed to share its
        // dimensions. One grid unit is panel size divided by the grid constant: if a panel were
        // 600 high and MODULE_GRID_HEIGHT were 12, a module at y 3 would sit at 150.
        float height = modulesPanels[0].GetComponent<RectTransform>().rect.height;

        // Create the modules UI
        foreach (ModuleUI module in unitClass.getModulesUI())
        {
            // Create the module UI panel
            GameObject newModule = GameObject.Instantiate(modulesUI.transform.FindChild(module.getName()).gameObject, modulesPanels[module.getTab()].transform);
            // Get the rectangle tarnsformation property
            RectTransform newModuleRectTransformation = newModule.GetComponent<RectTransform>();
            // Set the new module position
            newModuleRectTransformation.localPosition = new Vector3(module.getX() * width / Constants.MODULE_GRID_WIDTH, module.getY() * height / Constants.MODULE_GRID_HEIGHT, 0);
            // Set the new module size
            newModuleRectTransformation.sizeDelta = new Vector2(module.getWidth() * width / Constants.MODULE_GRID_WIDTH, module.getHeight() * height / Constants.MODULE_GRID_HEIGHT);
            // Set the module name (the unique name of the module)
            newModule.name = module.getName();
        }
    }

    // Update the modules according to the selected unit
    public static void updateModules(DeployedUnit selectedUnit)
    {
        // Loop thorough all the tabs
        foreach(GameObject tab in modulesPanels)
        {
            // Loop thorough all the possible modules 
            foreach (Transform moduleUIElement in tab.transform)
            {
                // Get the game object name
                String name = moduleUIElement.gameObject.name;

                // The switch conditions - can't use a large number of if condition because of performance
                switch (name)
                {
                    // This label must match the name constructModules gives each copy, which is
                    // the prefab child's name rather than Unity's default "(Clone)" name. Any
                    // other name matches no case and is skipped.
                    case "ArleighMk-41":
                        updateModuleArleighMk_41(selectedUnit, moduleUIElement.gameObject);
                        break;
                }
            }
        }
    }

    // Updating the module "ArleighMk-41"
    private static void updateModuleArleighMk_41(DeployedUnit selectedUnit, GameObject moduleUIElement)
    { }
}
