/*
 * Drives how a card looks and moves on screen: its fonts, the stacking order of its layers, its
 * rune image and tint, the numbers it shows, and DOTween animations for highlighting, attacking,
 * being hit, dying and vanishing. SetProps sets the first image and numbers, and UpdateProperties
 * blinks to a new image and then refreshes the numbers. Most animations are stored in
 * cardScript.MoveSequence. Each one completes or kills the running sequence before replacing it
 * and clears the field when it ends. An image swap puts the old Image on the "DeadImage" layer, so
 * Die leaves it alone while the swap's own tween destroys it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using TMPro;
using Image = UnityEngine.UI.Image;
using Vector3 = UnityEngine.Vector3;

[RequireComponent(typeof(CardScript))]
[ExecuteBefore(typeof(OutlineImaged))]
public class CardInnerLayout : MonoBehaviour
{
    public TMP_FontAsset type;
    public Sprite infinitySign;
    [Header("Objects")]
    public TextMeshProUGUI offense;
    public TextMeshProUGUI defense;
    public TextMeshProUGUI lifespan;
    public Image background;
    public Image image;
    public RectTransform imageTransform;
    public Color enemyColor;
    public Color friendlyColor;
    public CardScript cardScript;

    public Image infinityLifespanSign;
    public RectTransform infinityLifespanSignTransform;
    
    public RawImage particlesImage;
    
    private Tween imageTween;

    public List<Image> lifespanImages;

    [Header("Font")]
    public float size = -1;

    /// <summary>
    /// Factor used by Attacked: at 0.8 the card shrinks to 80% of its scale and then grows back.
    /// </summary>
    public float attackedDownscale = 0.8f;

    public float rotationOnOffenseChange = 35;
    public float scaleOnNumberChange = 1.3f;
    

    void Start()
    {
        if (size > 0) 
        {
            offense.fontSize = size;
            defense.fontSize = size;
            lifespan.fontSize = size;
        }

        if (type != null)
        {
            offense.font = type;
            defense.font = type;
            lifespan.font = type;
        }
        SetOrderInLayer();
    }

    /// <summary>
    /// The base index is the current sibling index of the background's holder directly under the
    /// card. If that holder is at index 2, the layers are set to background 2, image 3, offense 4,
    /// defense 5, lifespan 6 and particles 7.
    /// </summary>
    public void SetOrderInLayer() 
    {
        SetOrderInLayer(GetClosestParent(background.transform).GetSiblingIndex());
    }

    void SetOrderInLayer(int ord)
    {
        SetSiblingIndex(background.transform, ord++);
        SetSiblingIndex(image.transform, ord++);
        SetSiblingIndex(offense.transform, ord++);
        SetSiblingIndex(defense.transform, ord++);
        SetSiblingIndex(lifespan.transform, ord++);
        SetSiblingIndex(particlesImage.transform, ord++);
    }

    /// <summary>
    /// This moves the ancestor directly under the card, not the element itself, so a text nested in
    /// a holder moves together with its holder.
    /// </summary>
    void SetSiblingIndex(Transform obj, int val)
    {
        obj = GetClosestParent(obj);
        obj.SetSiblingIndex(val);
    }

    /// <summary>
    /// Climbs until the parent is this card or there is no parent. The card itself is returned
    /// unchanged, and an object outside the card ends at its scene root.
    /// </summary>
    Transform GetClosestParent(Transform obj)
    {
        if (obj != transform)
            while (obj.parent != transform && obj.parent != null)
                obj = obj.parent;
        return obj;
    }

    /// <summary>
    /// The sprite covers the whole texture, with its pivot at the centre and 35 pixels per unit.
    /// </summary>
    Sprite FromTexture(Texture2D tex)
    {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f),
            35);
    }

    public void SetProps(CardInstance ci, KnowledgeCardDataRecord record)
    {
        name = "card: " + ci.CardData.name;
        // With no record the base rune texture is used. Otherwise the texture comes from the
        // knowledge level indexed by record.Progression.
        if (record == null)
            SetTexture(ci);
        else
            SetTexture(ci, record);

        ChangeNumbers(ci);
    }

    public void UpdateProperties(KnowledgeCardDataRecord record, float duration)
    {
        UpdateProperties(cardScript.Instance, record, duration);
    }

    public void UpdateProperties(CardInstance ci, KnowledgeCardDataRecord record, float duration)
    {
        SwapTextureByBlink(ci, record, duration);
        ChangeNumbers(ci);
    }

    void SetTexture(CardInstance ci, KnowledgeCardDataRecord record)
    {
        SetTexture(ci.CardData.KnowladgeBase[record.Progression].KnowladgeRuneTexture, ci.IsPlayer);
    }
    
    void SetTexture(CardInstance ci)
    {
        SetTexture(ci.CardData.RuneTexture, ci.IsPlayer);
    }

    public void SwapTexture(CardInstance ci, KnowledgeCardDataRecord record, float duration)
    {
        SwapTexture(ci.CardData.KnowladgeBase[record.Progression].KnowladgeRuneTexture, duration);
    }
    
    void SwapTexture(Texture2D tex, float duration)
    {
        GameObject imageObject = new GameObject("image");
        Image newImage = imageObject.AddComponent<Image>();
        imageObject.transform.SetParent(image.transform.parent);
        // The scale comes from the current image's Size() divided by 100, unlike the blink
        // variant, which copies localScale.
        imageObject.transform.localScale = image.Size() /100;
        imageObject.transform.position = image.transform.position;
        imageObject.transform.localRotation = Quaternion.identity;
        
        newImage.sprite = FromTexture(tex);
        newImage.raycastTarget = false;
        // The new image starts fully transparent with the old tint, so fading it in ends on the
        // old colour.
        newImage.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        var oldImage = image;
        oldImage.gameObject.layer = LayerMask.NameToLayer("DeadImage");

        (imageTween = DOTween.Sequence()
            .Append(oldImage.DOFade(0, duration))
            .Join(newImage.DOFade(1, duration))
        ).OnComplete(() => { Destroy(oldImage.sprite); Destroy(oldImage.gameObject); });
        // The field points at the new image at once. ChangeOwn or another swap then acts on it
        // while the old image is still fading.
        image = newImage;
    }
    
    public void SwapTextureByBlink(CardInstance ci, KnowledgeCardDataRecord record, float duration)
    {
        SwapTextureByBlink(ci.CardData.KnowladgeBase[record.Progression].KnowladgeRuneTexture, duration);
    }
    
    /// <summary>
    /// The duration is split into sevenths: old fades out, pause, old fades back in, old fades out,
    /// pause, then the new image fades in over two sevenths. With 0.7 seconds, each step is 0.1 and
    /// the final fade is 0.2.
    /// </summary>
    void SwapTextureByBlink(Texture2D tex, float duration)
    {
        GameObject imageObject = new GameObject("image");
        Image newImage = imageObject.AddComponent<Image>();
        imageObject.transform.parent = image.transform.parent;
        imageObject.transform.localScale = image.transform.localScale;
        imageObject.transform.position = image.transform.position;
        
        newImage.sprite = FromTexture(tex);
        newImage.raycastTarget = false;
        newImage.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        var oldImage = image;
        oldImage.gameObject.layer = LayerMask.NameToLayer("DeadImage");

        (imageTween = DOTween.Sequence()
            .Append(oldImage.DOFade(0, duration / 7))
            .AppendInterval(duration /7)
            .Append(oldImage.DOFade(1, duration / 7))
            .Append(oldImage.DOFade(0, duration / 7))
            .AppendInterval(duration /7)
            .Append(newImage.DOFade(1, duration *2 / 7)))
            .OnComplete(() => { Destroy(oldImage.sprite); Destroy(oldImage.gameObject); });
        image = newImage;
    }

     void SetTexture(Texture2D tex, bool isFriendly)
    {
        Sprite sprite = FromTexture(tex);
        // If no image is assigned, the Image on this object is used, and one is added if there is
        // none.
        if (image == null)
        {
            image = GetComponent<Image>();
            if (image == null)
            {
                image = gameObject.AddComponent<Image>();
            }
        }

        image.sprite = sprite;
        image.color = isFriendly ? friendlyColor : enemyColor;
    }

    public void ChangeOwn(bool friendly, float duration)
    {
        // Only the image tint is tweened. The number texts keep their colour.
        image.DOColor(friendly? friendlyColor:enemyColor, duration);
    }

    public void ChangeNumbers(CardInstance ci)
    {
        ChangeDefense(ci);
        ChangeOffense(ci);
        // A time of zero sets the lifespan icons and text with no visible fade.
        ChangingLifespan(0, ci);
    }

    void ChangeDefense(CardInstance ci)
    {
        ChangeDefense(ci.ActualDefencePower);
    }

    void ChangeDefense(float val)
    {
        ChangeNumber(val, defense);
    }

    void ChangeOffense(CardInstance ci)
    {
        ChangeOffense(ci.ActualAttackPower);
    }

    void ChangeOffense(float val)
    {
        ChangeNumber(val, offense);
    }

    void ChangeLifespan(CardInstance ci)
    {
        ChangeLifespan(ci.ActualLiveSpan);
    }

    void ChangeLifespan(float val)
    {
        ChangeNumber(val, lifespan);
    }

    /// <summary>
    /// An infinite value hides the number's holder. A finite value shows the holder and is clamped
    /// at 0 and formatted with "n0", so -3 shows "0" and 1234.6 shows "1,235" in an en-US culture.
    /// </summary>
    void ChangeNumber(float val, TextMeshProUGUI text)
    {
        if (!float.IsInfinity(val))
        {
            GetClosestParent(text.transform).gameObject.SetActive(true);
            text.text = $"{Mathf.Max(0, val):n0}";
        }
        else
        {
            GetClosestParent(text.transform).gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// The card grows and returns to its starting scale, each half taking duration/2 with an
    /// optional pause between them. This sequence is not stored in MoveSequence, so the caller owns
    /// it.
    /// </summary>
    public Sequence Highlight(float duration, float middleWait = 0)
    {
        var startscale = transform.localScale;
        return DOTween.Sequence()
            .Append(transform.DOScale(startscale * 1.1428572f, duration / 2))
            .AppendInterval(middleWait)
            .Append(transform.DOScale(startscale, duration / 2));
    }

    /// <summary>
    /// The running move and image swap are completed first, so their end states apply and any old
    /// swapped image is destroyed. Every remaining Graphic then blinks in parallel: four steps of
    /// time/6 (out, in, out, in) and a final time/3 fade out. With time 1.2 that is 0.2 per step
    /// and 0.4 at the end.
    /// </summary>
    public void Die(float time)
    {
        cardScript.MoveSequence?.Complete();
        imageTween?.Complete();
        cardScript.MoveSequence = DOTween.Sequence().AppendInterval(time);
        // Particles are hidden at once by scaling them to zero, since fading alone would not cover
        // the raw particle texture's content.
        particlesImage.transform.localScale = Vector3.zero;
        foreach (var component in GetComponentsInChildren<Graphic>())
        {
            // Images on the "DeadImage" layer are left out, because their swap tween already fades
            // and destroys them.
            if (component.gameObject.layer != LayerMask.NameToLayer("DeadImage"))
            cardScript.MoveSequence.Join(
                DOTween.Sequence().Append(
                    component.DOFade(0, time / 6)).Append(
                    component.DOFade(1, time / 6)).Append(
                    component.DOFade(0, time / 6)).Append(
                    component.DOFade(1, time / 6)).Append(
                    component.DOFade(0, time / 3)));
        }
        cardScript.MoveSequence.OnComplete(() => {cardScript.MoveSequence = null; Destroy(gameObject);});
    }

    public void Vanish(float time)
    {
        cardScript.MoveSequence?.Complete();
        imageTween?.Complete();
        // The card shrinks to zero over the given time and is destroyed when the sequence ends.
        cardScript.MoveSequence = DOTween.Sequence().Append(transform.DOScale(0, time)).OnComplete(() => {cardScript.MoveSequence = null; Destroy(gameObject);});
    }

    public Sequence Attacked(float time, float waitTilStart = 0)
    {
        // The running move is completed before the scale is read, so the card returns to its
        // resting size.
        cardScript.MoveSequence?.Complete();
        // With a scale of 1 and a downscale of 0.8, the card reaches 0.8 after time/2 and is back
        // at 1 after another time/2, following the optional wait.
        var startScale = transform.localScale;
        return cardScript.MoveSequence = DOTween.Sequence()
            .AppendInterval(waitTilStart)
            .Append(transform.DOScale(startScale * attackedDownscale, time / 2))
            .Append(transform.DOScale(startScale, time / 2))
            .OnComplete(() => { cardScript.MoveSequence = null; });
    }

    /// <summary>
    /// Start position and scale are read before the previous move is killed. Kill leaves the
    /// transform where that tween stopped, so the card returns to that point. The card moves to
    /// `where` in time/2 while shrinking to 0.4 from time/6 to time/2, then moves back and restores
    /// its scale over another time/2.
    /// </summary>
    public Sequence Attacking(float time, Vector3 where, float waitTilStart = 0)
    {
        var startPosition = transform.position;
        var startScale = transform.localScale;
        cardScript.MoveSequence?.Kill();
        cardScript.MoveSequence = DOTween.Sequence().AppendInterval(waitTilStart)
        .Append(transform.DOMove(where, time / 2))
        .Join(DOTween.Sequence().AppendInterval(time/6).Append(transform.DOScale(startScale * 0.4f, time / 3)))
        .Append(transform.DOMove(startPosition, time / 2).SetRelative(false))
        .Join(transform.DOScale(startScale, time / 2))
        .OnComplete(() => { cardScript.MoveSequence = null; });
        return cardScript.MoveSequence;
    }

    public void ChangingDefense(float time, CardInstance card)
    {
        ChangingNumber(time, card, "defenseIndicator", () => ChangeDefense(card));
    }

    public void ChangingAttack(float time, CardInstance card)
    {
        ChangingNumber(time, card, "offenseIndicator", () => ChangeOffense(card));
    }

    public void ChangingLifespan(float time, CardInstance card)
    {
        // Each icon's index is the lifespan value it stands for. The icon whose index equals
        // ActualLiveSpan is shown and every other icon fades and is disabled. With three icons, a
        // lifespan of 2 shows icon 2, while 5 matches none and falls back to the text "5". An
        // infinite lifespan matches none, and ChangeNumber then hides the text holder again.
        bool flag = false;
        for (int i = 0; i < lifespanImages.Count; i++)
        {
            Image curr = lifespanImages[i];
            if (i == card.ActualLiveSpan)
            {
                flag = true;
                curr.gameObject.SetActive(true);
                curr.DOFade(1, time);
            }
            else
            {
                curr.DOFade(0, time).OnComplete(() => curr.gameObject.SetActive(false));
            }
        }
        if(!flag)
        {
            GetClosestParent(lifespan.transform).gameObject.SetActive(true);
            ChangeLifespan(card);
        }
        else
        {
            GetClosestParent(lifespan.transform).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The number object is the first direct child with the given tag, or the card itself if none
    /// has it. After a highlight of time/5, the number grows over 2/5 of the time. An empty nested
    /// sequence's OnComplete swaps in the new value at the peak, and the number then shrinks back
    /// over the last 2/5.
    /// </summary>
    void ChangingNumber(float time, CardInstance card, string findingTag, Action changeNumber)
    {
        Transform numberObject = transform;
        foreach (Transform tr in transform)
        {
            if (tr.tag == findingTag)
            {
                numberObject = tr;
                break;
            }
        }
        cardScript.MoveSequence?.Complete();
        cardScript.MoveSequence = DOTween.Sequence()
            .Append(Highlight(time / 5))
            .Append(numberObject.DOScale(new Vector3(scaleOnNumberChange,scaleOnNumberChange,1),time*2/5))
            .Append(DOTween.Sequence().OnComplete(() =>
                {
                    changeNumber();
                }))
            .Append(numberObject.DOScale(Vector3.one, time * 2 / 5))
            .OnComplete(() => { cardScript.MoveSequence = null; });
    }
}
