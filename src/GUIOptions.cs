/*
 * Makes a group of GUIAElement buttons act as one single-choice option: each GUIOptionValue ties a
 * button to a value, and the selected button's text is wrapped in > and <. Start saves the
 * original button texts, then loads the selection from PlayerPrefs under preferenceName, or from
 * initialValue. Update maps the frame's pressed button name to its value. When the selection
 * changes and a preference name is set, it stores the value in PlayerPrefs and in the static
 * storedValues, keyed by object name.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIOptions : MonoBehaviour
{

    GUIAElement childs;
    public GUIOptionValue[] values;
    string _selectedValue;
    public string initialValue;
    public string preferenceName = string.Empty;
    string[] origText;
    public static Dictionary<string, string> storedValues = new Dictionary<string, string>();
    public string selectedValue
    {
        get
        {

            return _selectedValue;
        }
        set
        {
            _selectedValue = value;
            findSelectedFromValue(_selectedValue);

        }
    }
    public static void setOption(string selectName, string v)
    {
        GUIOptions l = GameObject.Find(selectName).GetComponent<GUIOptions>();
        l.selectedValue = v;
        l.findSelectedFromValue(l.selectedValue);
    }
    public static GUIOptions Find(string selectName)
    {
        GUIOptions l = GameObject.Find(selectName).GetComponent<GUIOptions>();
        return l;
    }

    void Start()
    {
        // The original texts must be saved before any selection is applied, because
        // findSelectedFromValue rebuilds every label from origText.
        saveTextOption();
        _selectedValue = string.Empty;
        if (preferenceName != string.Empty)
        {
            selectedValue = PlayerPrefs.GetString(preferenceName, initialValue);
        }
        else
        {
            selectedValue = initialValue;
        }
        findSelectedFromValue(selectedValue);
        storedValues[transform.name] = selectedValue;

    }
    public void saveTextOption()
    {
        origText = new string[values.Length];
        int i = 0;
        foreach (GUIOptionValue l in values)
        {
            origText[i] = l.element.text;
            i++;
        }

    }
    public void findSelectedFromValue(string val)
    {
        int i = -1;
        foreach (GUIOptionValue l in values)
        {
            i++;

            // A value that matches no entry leaves every label plain, and if several entries share
            // the value, all of them are marked.
            if (l.val != val)
            {
                l.element.text = origText[i];
            }
            else
            {
                l.element.text = ">" + origText[i] + "<";
            }
        }
    }
    public void findSelectedFromGUIAElementName(string elem)
    {
        foreach (GUIOptionValue l in values)
        {
            if (elem != l.element.transform.name)
            {
                continue;
            }
            // If several elements have the pressed name, the last match wins; with no match, the
            // selection stays as it was.
            selectedValue = l.val;

        }
        findSelectedFromValue(selectedValue);


    }

    void Update()
    {
        if (GUIAElement.pressedButton == string.Empty)
        {
            return;
        }
        string oldSelected = selectedValue;
        findSelectedFromGUIAElementName(GUIAElement.pressedButton);

        if (oldSelected != selectedValue)
        {
            if (preferenceName != string.Empty)
            {
                storedValues[transform.name] = selectedValue;
                PlayerPrefs.SetString(preferenceName, selectedValue);
            }
        }
    }

}

[System.Serializable]
public class GUIOptionValue
{
    public GUIAElement element;
    public string val;
    public bool enabled
    {
        set
        {
            element.buttonEnabled = value;
        }
        get
        {
            return element.buttonEnabled;
        }
    }
}
