/*
 * Writes both dropdowns' selected indices to a label on button click, or an error if nothing is
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DropdownSample : MonoBehaviour
{
#pragma warning disable 0649

    [SerializeField] private TextMeshProUGUI text = null;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder = null;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder = null;

#pragma warning restore 0649

    public void OnButtonClick()
    {
        // Only the placeholder dropdown is checked, and a value of -1 or below counts as no choice
        // made.
        text.text = dropdownWithPlaceholder.value <= -1 ? "Error: Please make a selection" : "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value;
    }
}
