/*
 * Immutable description of one widget in the module grid. It holds the template name, the header
 * and tooltip text, its rectangle in grid cells, a tab index into GridManagement's panels, and the
 * module names whose runtime data it monitors.
 */
using System;
using System.Collections.Generic;

public class ModuleUI {
    string name;
    string header;
    string description;
    float x;
    float y;
    float width;
    float height;
    int tab;
    /// <summary>
    /// Names that are looked up on the unit to collect ModuleData.
    /// </summary>
    List<string> monitoredModules;

    public ModuleUI(string name, string header, string description, float x, float y, float width, float height, int tab, List<string> monitoredModules) {
        this.name = name;
        this.header = header;
        this.description = description;
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        this.tab = tab;
        this.monitoredModules = monitoredModules;
    }

    public string getName() { return name; }
    public string getHeader() { return header; }
    public string getDescription() { return description; }
    public float getX() { return x; }
    public float getY() { return y; }
    public float getWidth() { return width; }
    public float getHeight() { return height; }
    public int getTab() { return tab; }
    public List<String> getMonitoredModules() { return monitoredModules; }
}
