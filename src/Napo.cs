using UnityEngine;

/// <summary>
/// Empty component. The ending purchase is chosen by the NapoIcon object name, not by this type.
/// </summary>
public class Napo : MonoBehaviour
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
