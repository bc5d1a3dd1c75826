/*
 * Sets a windowed 16:9 resolution from screenWidth in Awake; 1024 gives 1024 by 576.
 */
using UnityEngine;

public class SetScreenToTargetFBL : MonoBehaviour {
    public int screenWidth = 1024;
    private void Awake()
    {
        int height = (int)(screenWidth * (9f / 16));
        Screen.SetResolution(screenWidth, height, false);
    }
}
