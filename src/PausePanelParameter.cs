/*
 * A component that only carries references to a title and a button text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanelParameter : MonoBehaviour
{
    public Text Title;
    public Text ButtonText;
}
