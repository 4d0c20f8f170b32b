// Stand-in for the ArabicSupport package's ArabicText helper component (global namespace, as the game names it):
// setting `text` shows the text through ArabicFixer on the UI Text of the same object.
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ArabicText : MonoBehaviour
{
    public bool ShowTashkeel;
    public bool UseHinduNumbers;

    private string rawText;

    public string text
    {
        get { return rawText; }
        set
        {
            rawText = value;
            GetComponent<Text>().text = ArabicFixer.Fix(value, ShowTashkeel, UseHinduNumbers);
        }
    }
}
