using TMPro;
using UnityEngine;

public class close_button : MonoBehaviour
{
    public TMP_Text Text;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Any touch anywhere on the screen, on every frame it lasts, overwrites the label; no
        // position or button is checked.
        if (Input.touchCount > 0)
        {
            Text.text = "BOUTON CLOSED";
        }
    }
}
