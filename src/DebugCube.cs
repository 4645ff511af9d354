using UnityEngine;

public class DebugCube : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // One full turn per second, whatever the frame rate.
        transform.Rotate(0, 360 * Time.deltaTime, 0);
    }
}
