/*
 * Splits a message at "##" into three child Texts: top, middle and bottom.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBubble : SpeechBubble {

    private Text textMiddle;
    private Text textBottom;

    public static string separator = "##";

    protected override void Awake () {
        // Child order assigns the fields; at least three Texts are needed.
        Text[] all = GetComponentsInChildren<Text>();
        text = all[0];
        textMiddle = all[1];
        textBottom = all[2];
    }

    public override void Show(string msg) {
        if(string.IsNullOrEmpty(msg)) {return;}

        // A message needs at least two separators, or indexing throws.
        string[] lines = msg.Split(new string[] {separator}, System.StringSplitOptions.None);
        textMiddle.text = lines[1];
        textBottom.text = lines[2];
        base.Show(lines[0]);
    }

    public override void Show (string msg, Vector3 positionOffset) {
        // Set before Show, so the base class uses this offset.
        baseOffset = positionOffset;
        Show(msg);
    }
}
