/*
 * Activates every object in copeneddObjs, in array order, each time the Button on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOpenOBJs : MonoBehaviour
{
    public GameObject[] copeneddObjs;
    // Use this for initialization
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OpenObj);
    }
    void OpenObj()
    {
        for (int i = 0; i < copeneddObjs.Length; i++)
        {
            copeneddObjs[i].SetActive(true);
        }
    }


}
