using LitJson;
using BrameTo;
using UnityEngine;

/// <summary>
/// Start and Update have no body, so this component does nothing at runtime.
/// </summary>
public class TutorialViewController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
