// Stand-in for NGUI's UIInput: a text field; the host sets value, then runs EventDelegate.Execute(input.onSubmit).
// Its label shows the default text while nothing is typed.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public string value = string.Empty;
    public bool isSelected;
    public UILabel label;

    private string _defaultText = string.Empty;

    public string defaultText
    {
        get { return _defaultText; }
        set
        {
            _defaultText = value;
            if (label != null && string.IsNullOrEmpty(this.value))
            {
                label.text = value;
            }
        }
    }
}
