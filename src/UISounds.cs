/*
 * Plays the "clicks" sound on each left-button press whose ray from the NGUI camera hits an object
 * on layer 8. The camera is found by name on the first click if it isn't assigned.
 */
using UnityEngine;

public class UISounds : MonoBehaviour
{
    public Camera NGUICamera;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (NGUICamera == null)
            {
                // The lookup throws if no "NGUICamera" object exists in the scene.
                NGUICamera = GameObject.Find("NGUICamera").GetComponent<Camera>();
            }
            var ray = NGUICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject.layer == 8)
                {
                    MasterAudio.PlaySound("clicks");
                }
            }
        }
    }
}
