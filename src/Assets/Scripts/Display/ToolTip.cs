/*
 * Shows a delayed tooltip next to the mouse while the pointer is over the element. mouseEnter
 * resets the timer and replaces the tooltip copy. Update counts the hover time and, once the delay
 * passes with non-empty text, places the copy near the cursor, flipping it when it would leave the
 * screen. mouseExit and OnDestroy remove the copy.
 */
using UnityEngine;

using UnityEngine.UI;

public class ToolTip : MonoBehaviour {

    public GameObject template;
    private GameObject clone;
    public string text;
    public float delay;
    private float currentDelay;
    private bool isOver = false;

    // Update is called once per frame
    void Update()
    {
        if (isOver)
        {
            // The copy is recreated if it has been destroyed while the pointer is still over the
            // element.
            if (clone == null)
            {
                clone = Instantiate(template, GameObject.Find("Canvas").transform);
            }
            currentDelay += Time.deltaTime;
            if (currentDelay >= delay && text != "")
            {
                clone.SetActive(true);
                clone.transform.position = Input.mousePosition + new Vector3(5, -5, 0);
                // If the tooltip would run past the right edge, it moves to the cursor's left. For
                // example, with the mouse at x 1900, a screen 1920 wide and a width of 100, x is
                // 1905, 1905 + 100 ≥ 1920, so it shifts by 110 to 1795.
                if (clone.transform.position.x + clone.GetComponent<RectTransform>().sizeDelta.x >= Screen.width)
                {
                    clone.transform.position -= new Vector3(clone.GetComponent<RectTransform>().sizeDelta.x + 10, 0, 0);
                }
                if (clone.transform.position.y + clone.GetComponent<RectTransform>().sizeDelta.y >= Screen.height)
                {
                    clone.transform.position -= new Vector3(0, clone.GetComponent<RectTransform>().sizeDelta.y + 10, 0);
                }
                clone.GetComponentInChildren<Text>().text = text;
            } else
            {
                clone.SetActive(false);
            }
        }
    }

    public void mouseEnter()
    {
        isOver = true;
        currentDelay = 0;
        if(clone != null)
        {
            Destroy(clone);
        }
        clone = Instantiate(template, GameObject.Find("Canvas").transform);
    }

    public void mouseExit()
    {
        isOver = false;
        if (clone != null)
        {
            Destroy(clone);
        }
    }

    void OnDestroy()
    {
        if (clone != null)
        {
            Destroy(clone);
        }
    }
}
