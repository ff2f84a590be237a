/*
 * Shows and hides this object's renderer and its children's renderers as the component is enabled
 * or disabled. GetComponentsInChildren without arguments skips children on inactive objects.
 */
using UnityEngine;

public class NewTarget : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {   
    }

    void OnEnable()
    {
        this.gameObject.renderer.enabled = true;
        Renderer[] mr = this.gameObject.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in mr)
        {
            render.enabled = true;
        }
    }

    void OnDisable()
    {
        this.gameObject.renderer.enabled = false;
        Renderer[] mr = this.gameObject.transform.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in mr)
        {
            render.enabled = false;
        }
    }
}
