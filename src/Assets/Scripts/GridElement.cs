/*
 * Component that holds a public list of ModuleData on its object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridElement : MonoBehaviour
{

    public List<ModuleData> moduleDatas;
}
