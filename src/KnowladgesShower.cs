/*
 * Shows a scrollable column of tips for a card inside image. The tips are the card name, its known
 * text, a heading and the texts of known combinations that involve the card, with blank entries
 * skipped. DisplayForCard replaces the old text objects with new TextMeshPro ones and adds up
 * their measured heights. UpdatePositions stacks them from the scroll offset and hides any line
 * that is not fully inside the margins. Update moves that offset with the mouse wheel while the
 * pointer is over image's collider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KnowladgesShower : MonoBehaviour
{
    public GameController gameController;
    public Image image;
    [Range(20, 60)]
    public float textSize = 3.6f;
    [Range(0, 20)]
    public float margin = 0;
    public Color textColor;

    /// <summary>
    /// These text objects belong to this component and are destroyed on every new display.
    /// </summary>
    private List<TextMeshProUGUI> texts = new List<TextMeshProUGUI>();

    private float TextWidth => image.GetComponent<RectTransform>().rect.width - 2 * margin;
    private float TextMaxHeight => image.GetComponent<RectTransform>().rect.height - 2 * margin;

    /// <summary>
    /// This is the scroll offset: the top of the first text, measured down from the view's top
    /// edge. It starts at margin and goes negative as the text scrolls up.
    /// </summary>
    [ReadOnly]
    public float currHeight = 0;
    [ReadOnly]
    public float allTextHeight = 0;
    public void DisplayForCard(Assets.FenviFen.CardData data)
    {
        int i = 0;
        ClearTexts();
        currHeight = margin;
        allTextHeight = margin;
        foreach (var item in GetTips(data))
        {
            var go = new GameObject($"tooltip: {i}");
            go.transform.SetParent(transform);
            var tmp = go.AddComponent<TextMeshProUGUI>();
            tmp.fontSize = textSize;
            tmp.color = textColor;
            tmp.text = item;

            // A fixed width makes the text wrap. ForceMeshUpdate makes textBounds valid at once
            // rather than on the next frame.
            tmp.GetComponent<RectTransform>().sizeDelta = new Vector2(TextWidth, TextMaxHeight);
            tmp.ForceMeshUpdate();

            texts.Add(tmp);

            // Because the total starts at margin, it includes the top margin.
            allTextHeight += tmp.textBounds.size.y;

            i++;
        }
        UpdatePositions();
    }

    private void UpdatePositions()
    {
        // A local copy lets the stacking advance without moving the stored scroll offset.
        float currHeight = this.currHeight;
        foreach (var item in texts)
        {
            float textHeight = item.textBounds.size.y;
            // With a centred pivot, the rect's top sits currHeight below the view's top edge,
            // because the rect is TextMaxHeight tall.
            item.transform.localPosition = new Vector3(0, image.GetComponent<RectTransform>().rect.height / 2 - currHeight - TextMaxHeight / 2);
            // Hides a line that starts above the top margin or ends below the bottom one. Example
            // with margin 10 and TextMaxHeight 100: a 30-high line at offset 90 ends at 120, which
            // is past 110, so it is hidden.
            if (currHeight < margin || currHeight + textHeight > TextMaxHeight + margin) item.gameObject.SetActive(false);
            else item.gameObject.SetActive(true);

            currHeight += textHeight;
        }
    }

    public void Update()
    {
        // A zero-direction raycast returns the colliders under the mouse point.
        var hit = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero)
            .Select(x => x.collider)
            .Where(x => x != null && x.transform == image.transform)
            .FirstOrDefault();
        if (hit == null) return;
        // Each unit of wheel movement shifts the offset by 0.1.
        float scroll = Input.mouseScrollDelta.y;
        if (Mathf.Abs(scroll) > 0) 
        {
            // Offset runs from margin down to -(allTextHeight - TextMaxHeight). Example: 200 of
            // text in a 150 view scrolls down to -50. When text fits, the offset stays at margin.
            currHeight = Mathf.Clamp(currHeight + scroll * 0.1f, Mathf.Min(-(allTextHeight - TextMaxHeight), margin), margin);
            UpdatePositions();
        }
    }

    private void ClearTexts()
    {
        foreach (var item in texts)
        {
            Destroy(item.gameObject);
        }
        texts.Clear();
    }

    private IEnumerable<string> GetRandomStrings()
    {
        List<string> results = new List<string>();

        results.Add("So... what are pictograms?");
        results.Add("    when writing the the text of a card you can use the pictograms - for example 'miss'.");
        results.Add("    However for software to recognize it you need to put a special symbol on each side of that text - that is pictograms symbol.");
        results.Add("    So if I have pictograms symbol = ß then I can type:");
        results.Add("\t\t<b>ßmissß</b>");
        results.Add("    which will be resolved as a miss pictogram = macato");
        results.Add("    you can have multiple and they will get placed on 1 line:");
        results.Add("        ßdestroyßßanyoneß");
        results.Add("    note that in that case I have 2x ß in between of them");
        results.Add("    this card would be... cat balou");
        results.Add("    you can force line break with the end line symbol:");
        results.Add("    example with line end symbol = $");
        results.Add("\tWhenever he loses a life,$ he draws a card.");
        results.Add("    That would be Bard Cassidy");
        results.Add("    Why do we have texts and names directory?");
        results.Add("    If there is an image of the same name as your card in the names directory, it will get used instead of a generated name.");
        results.Add("    If you specify no text in the definition file, the software will try to find an image in the folder of texts with the same name as your card.");

        return results;
    }

    /// <summary>
    /// The filter applies to every entry, so an empty card text or combination text is dropped.
    /// </summary>
    private IEnumerable<string> GetTips(Assets.FenviFen.CardData data)
    {
        List<string> results = new List<string>();
        results.Add($"<b>{data.name}</b>");
        return results
            .Append(gameController.CardKnowledge[data].Text)
            .Append("<b>Combinations:</b>")
            .Concat(GetCombinations(data)).Where(s => s.Trim().Length > 0);
    }

    /// <summary>
    /// The combination texts come in the order of the knowledge dictionary's keys.
    /// </summary>
    private IEnumerable<string> GetCombinations(Assets.FenviFen.CardData data)
    {
        return gameController
            .CombinationKnowledge
            .Keys
            .Where(x => x.BasicCard == data || x.EffectCard == data)
            .Select(x => gameController.CombinationKnowledge[x].Text);
    }
}
