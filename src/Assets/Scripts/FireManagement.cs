/*
 * Builds and refreshes the fire-control panels for the selected unit. init must run first: it
 * caches the missile row templates and three panel/tab pairs, always in the order SAM, Strike,
 * CIWS, and the other methods rely on indices 0, 1 and 2 in that order. constructFire clears every
 * panel, adds one row per auto-defence missile, strike missile and CIWS module, and shows only the
 * tabs that got rows. updateFire is then called repeatedly to refresh whichever panel is active.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class FireManagement
{

    /// <summary>
    /// Parent of the row templates; each panel type instantiates its child of the same name.
    /// </summary>
    private static Transform allMissiles;
    /// <summary>
    /// Item _1 is the panel that holds rows and _2 is its tab button; list position gives the panel
    /// type.
    /// </summary>
    private static List<Tuple<GameObject, GameObject>> panelsAndButtons;

    protected FireManagement()
    {
        // Empty on purpose
    }

    public static void init()
    {
        allMissiles = GameObject.Find("Templates/Fire").transform;
        panelsAndButtons = new List<Tuple<GameObject, GameObject>>();
        panelsAndButtons.Add(getPanel("SAM"));
        panelsAndButtons.Add(getPanel("Strike"));
        panelsAndButtons.Add(getPanel("CIWS"));
    }

    private static Tuple<GameObject, GameObject> getPanel(string name)
    {
        return new Tuple<GameObject, GameObject>(GameObject.Find("Canvas/GUI/Fire/" + name), GameObject.Find("Canvas/GUI/Fire/Tabs/" + name));
    }

    /// <summary>
    /// Rows are stacked downward: row i goes at y = -i times the row height, so with rows 20 high
    /// the third row sits at -40.
    /// </summary>
    public static void constructFire(DeployedUnit selectedUnit)
    {
        // Starting from empty panels and hidden tabs means a tab reappears only if the loops below
        // add a row to it.
        foreach (Tuple< GameObject, GameObject > panelAndButton in panelsAndButtons)
        {
            GameController.deleteAllChildren(panelAndButton._1.transform, false);
            panelAndButton._2.SetActive(false);
        }

        GameObject samPrefab = allMissiles.transform.Find("SAM").gameObject;
        int i = 0;
        foreach (Class missile in selectedUnit.getClass().getMissileAutoDef())
        {
            panelsAndButtons[0]._2.SetActive(true);
            GameObject sam = Object.Instantiate(samPrefab, panelsAndButtons[0]._1.transform);
            sam.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            sam.transform.localPosition = new Vector3(0, -i * sam.GetComponent<RectTransform>().rect.height);
            sam.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text = missile.getName();
            sam.GetComponent<SAMBehaviour>().missile = missile;
            // Exactly one salvo button is switched on, the one at index salvo - 1. With a salvo of
            // 2, the first child sees 1 (off), the second 0 (on) and the third -1 (off).
            int currentNumber = selectedUnit.getAntimissileSalvo(missile);
            foreach (Transform child in sam.transform.Find("Numbers"))
            {
                currentNumber--;
                child.gameObject.GetComponent<OnOffButton>().setState(currentNumber == 0);
            }
            i++;
        }

        GameObject strikePrefab = allMissiles.transform.Find("Strike").gameObject;
        i = 0;
        foreach (Class missile in selectedUnit.getClass().getMissilesStrike())
        {
            panelsAndButtons[1]._2.SetActive(true);
            GameObject strike = Object.Instantiate(strikePrefab, panelsAndButtons[1]._1.transform);
            strike.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            strike.transform.localPosition = new Vector3(0, -i * strike.GetComponent<RectTransform>().rect.height);
            strike.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text = missile.getName();
            strike.GetComponent<MissileStrikeBehaviour>().missile = missile;
            // A new strike row starts with one missile selected; updateFire later clamps it to
            // what is ready.
            strike.GetComponent<MissileStrikeBehaviour>().currentNumber = 1;
            i++;
        }

        GameObject ciwsPrefab = allMissiles.transform.Find("CIWS").gameObject;
        i = 0;
        foreach (Tuple<Module, ModuleData> mod in selectedUnit.getModules())
        {
            if (mod._1 is CIWSModule)
            {
                panelsAndButtons[2]._2.SetActive(true);
                GameObject ciws = Object.Instantiate(ciwsPrefab, panelsAndButtons[2]._1.transform);
                ciws.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
                ciws.transform.localPosition = new Vector3(0, -i * ciws.GetComponent<RectTransform>().rect.height);
                ciws.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text = mod._1.getName();
                ciws.GetComponent<CIWSBehaviour>().data = (CIWSModuleData)mod._2;
                i++;
            }
        }

        // Looks for a tab that is now hidden but whose OnOffButton is still on, meaning the panel
        // last selected has no rows for this unit.
        bool stillActive = false;
        foreach (Tuple<GameObject, GameObject> panelAndButton in panelsAndButtons)
        {
            if (!panelAndButton._2.activeSelf)
            {
                OnOffButton button = panelAndButton._2.GetComponent<OnOffButton>();
                if (button.state)
                {
                    stillActive = true;
                    break;
                }
            }
        }

        // In that case click is called on every tab still shown, so the selection moves away from
        // the hidden panel.
        if (stillActive)
        {
            foreach (Tuple<GameObject, GameObject> panelAndButton in panelsAndButtons)
            {
                if (panelAndButton._2.activeSelf)
                {
                    OnOffButton button = panelAndButton._2.GetComponent<OnOffButton>();
                    button.click();
                }
            }
        }
    }

    /// <summary>
    /// Only the first active panel is refreshed, checked in the order SAM, Strike, CIWS. The Firing
    /// marker blinks while the weapon fires: frameCount % 30 &lt; 15 keeps it on for 15 frames and
    /// off for the next 15.
    /// </summary>
    public static void updateFire(DeployedUnit selectedUnit)
    {
        if (panelsAndButtons[0]._1.activeSelf)
        {
            foreach (Transform child in panelsAndButtons[0]._1.transform)
            {
                SAMBehaviour behaviour = child.gameObject.GetComponent<SAMBehaviour>();
                child.Find("Firing").gameObject.SetActive(selectedUnit.isFiring(behaviour.missile) && Time.frameCount % 30 < 15);
            }
        }
        else if (panelsAndButtons[1]._1.activeSelf)
        {
            foreach (Transform child in panelsAndButtons[1]._1.transform)
            {
                MissileStrikeBehaviour behaviour = child.gameObject.GetComponent<MissileStrikeBehaviour>();
                int numberLeft = selectedUnit.getNumberReadyToLaunch(behaviour.missile);
                child.Find("Left/Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = "LEFT : " + numberLeft;
                behaviour.max = numberLeft;
                // Clamps the chosen count into 0..numberLeft. For example, 3 selected with 2 ready
                // gives 2, and 0 ready gives 0.
                behaviour.currentNumber = Mathf.Max(Mathf.Min(behaviour.currentNumber, behaviour.max), 0);
                string message = selectedUnit.canFireMessage(behaviour.missile, behaviour.currentNumber, selectedUnit.getTarget());
                // An empty message means firing is allowed; otherwise the message becomes the
                // button's tooltip.
                child.Find("FireButton").GetComponent<UnityEngine.UI.Button>().interactable = message == "";
                child.Find("FireButton").GetComponent<ToolTip>().text = message;
                child.Find("Number/Text").GetComponent<UnityEngine.UI.Text>().text = behaviour.currentNumber + "";
                // Minus needs a count above 1 and plus needs one below the number ready, so the
                // GUIInputs handlers that check interactable keep the count inside 1..numberLeft.
                child.Find("Number/-").GetComponent<UnityEngine.UI.Button>().interactable = behaviour.currentNumber > 1;
                child.Find("Number/+").GetComponent<UnityEngine.UI.Button>().interactable = behaviour.currentNumber < numberLeft;
                child.Find("Firing").gameObject.SetActive(selectedUnit.isFiring(behaviour.missile) && Time.frameCount % 30 < 15);
            }
        }
        else if (panelsAndButtons[2]._1.activeSelf)
        {
            foreach (Transform child in panelsAndButtons[2]._1.transform)
            {
                CIWSBehaviour behaviour = child.gameObject.GetComponent<CIWSBehaviour>();
                child.Find("Firing").gameObject.SetActive(behaviour.data.isFiring() && Time.frameCount % 30 < 15);
            }
        }
    }
}
