using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A list of copies of an element template under a container; each reports its value when its
/// Toggle is switched on.
/// </summary>
public class DropDownList : MonoBehaviour
{
    public GameObject elementTemplate;
    public Transform container;

    /// <summary>
    /// Returns the new element's T, or null if it has none.
    /// </summary>
    public T AddElement<T>(string label, string value, UnityAction<string> onSelect)
    {
        GameObject element = Instantiate(elementTemplate);
        element.transform.SetParent(container, false);
        element.SetActive(true);

        Text text = element.GetComponentInChildren<Text>();
        if (text != null) text.text = label;

        Toggle toggle = element.GetComponentInChildren<Toggle>();
        if (toggle != null && onSelect != null)
        {
            toggle.onValueChanged.AddListener(isOn => { if (isOn) onSelect(value); });
        }

        return element.GetComponentInChildren<T>();
    }
}
