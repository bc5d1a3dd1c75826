/*
 * Treats two clicks of this object's Button less than 500 ms apart as a double click, and on each
 * one invokes myEvent and shows tipObj.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class ButtonDoubleClickToOpenObjs : MonoBehaviour
{
    public UnityEvent myEvent;
    public GameObject tipObj;
    private DateTime t1;
    private DateTime t2;
    // Use this for initialization
    void Start()
    {
        t1 = DateTime.Now;
        GetComponent<Button>().onClick.AddListener(ButtonClickEventFunc);
    }

    void ButtonClickEventFunc()
    {
        t2 = DateTime.Now;
        // Example: clicks at 0 ms and 300 ms are 300 ms apart, so the actions run. A third click
        // at 700 ms also counts, because t1 was moved to 300.
        if (t2 - t1 < new TimeSpan(0, 0, 0, 0, 500))
        {
            if (myEvent != null)
            {
                myEvent.Invoke();
            }
            if (tipObj)
            {
               tipObj.SetActive(true);
            }
        }
        t1 = t2;
    }

}
