using UnityEngine;

public class CharacterPosition : MonoBehaviour
{
    public RectTransform logo;

    // Start is called before the first frame update
    void Start()
    {
        // Only x follows the logo, and only once at start. y and z keep their scene values.
        transform.position = new Vector3(logo.position.x, transform.position.y, transform.position.z);
    }
}
