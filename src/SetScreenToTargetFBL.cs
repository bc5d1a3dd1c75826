using UnityEngine;

public class SetScreenToTargetFBL : MonoBehaviour {
    public int screenWidth = 1024;
    private void Awake()
    {
        int height = (int)(screenWidth*((float)9/16));
        Screen.SetResolution(screenWidth, height, false);
    }
}
