/*
 * Lays out the cards held in a hand as a fan. Each card is parented to its own holder object under
 * this transform. The holder sits BaseRadius below the hand's origin and the card sits BaseRadius
 * above the holder, so rotating the holder swings the card along an arc. Adding or removing cards
 * changes CardScripts and then calls UpdateRotations, which takes each card's angle from
 * GetRotations and tweens its holder there. Hover events from the RaycastHandlerScript raise,
 * enlarge and straighten a card. Each card's MoveSequence field is shared by all these tweens, so
 * a new tween either replaces the running one or is hooked to its end.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

[RequireComponent(typeof(RaycastHandlerScript))]
public class HandDeckController : MonoBehaviour
{
    /// <summary>
    /// Always true, so the debug logs in the hover handlers never run.
    /// </summary>
    readonly bool quiet = true;

    [Tooltip("Set of card held in hand")]
    [ReadOnly]
    public List<CardScript> CardScripts = new List<CardScript>();

    [Header("Hand configuration")]
    public float MinAngle = -35;        // placing angles while hand small (full visibility)
    public float MaxAngle = 35;         // placing angles while hand big (holding the deck) - scrolling
    public float BaseScale = 1;         // size extended images - deck (>1) / hand (<1)
    [Tooltip("Spacing between cards")]
    public float BaseRadius = 20;
    public float SelectedRadiusIncr = 2;

    public float MaximalBaseSpace = 5;  // max distance between cards (so the hand doesn't have too much spacing)

    [Header("Hand animations")]
    public float UpdatePositionTime = .3f;      // how fast does the card move on update hand
    public float UpdateSelectionTime = .3f;     // on hover - high, focused...
    public float UpdateSelectionSleep = .5f;    // on unhover wait for it...
    public float Upscale = 1.2f;                // highlight

    [Tooltip("How much does the card move copared to the card size")]
    public float MoveAwayRatioCard = .3f;           // optimal radius size to be moved (* images)
    [Tooltip("Delay before it triggering")]
    public float MoveAwayTimeTrigger = .1f; // delays for the events
    [Tooltip("How much time does it take to move away")]
    public float MoveAwayTimeGoing = .3f;
    [Tooltip("Delay before the cards go back")]
    public float MoveAwayTimeBack = .1f;
    [Tooltip("How much time it takes them to go back")]
    public float MoveAwayTimeReturning = .3f;

    [Header("Other move away")]
    public bool MoveAwayOn;

    /// <summary>
    /// Local Y of a hovered card, for example 20 + 2 = 22, which lifts it above its resting height.
    /// </summary>
    private float SelectedRadius => BaseRadius + SelectedRadiusIncr;
    /// <summary>
    /// Resting offset of a card inside its holder. With the holder at -BaseRadius, the unrotated
    /// card lands back on the hand's origin, and the holder turns it about a point BaseRadius
    /// below.
    /// </summary>
    public Vector3 CardLocalPosition => new Vector3(0, BaseRadius, 0);

    CardScript Hovered;

    RaycastHandlerScript raycastHandlerScript;

    private void Start()
    {
        // Hover events reach this controller only after Start has run, and StoreInHand needs this
        // reference before any card is tracked.
        raycastHandlerScript = GetComponent<RaycastHandlerScript>();
        raycastHandlerScript.OnEnter += Raycast_OnEnter;
        raycastHandlerScript.OnExit += Raycast_OnExit;
    }

    private void Raycast_OnEnter(object sender, CardScript card)
    {
        if (! quiet) Debug.Log("Raycast_OnEnter: " + card.gameObject.name);
        card.IsHovered = true;

        // so it is from the front
        card.transform.parent.SetAsLastSibling();

        // The card is raised to SelectedRadius and scaled to BaseScale * Upscale (1 * 1.2 = 1.2
        // with the defaults). It is also rotated locally by the negative of its holder's fan
        // angle, so it stands upright while hovered.
        var seq = DOTween.Sequence()
            .Append(card.transform.DOLocalMoveY(SelectedRadius, UpdateSelectionTime))
            .Join(card.transform.DOScale(Vector3.one * BaseScale * Upscale, UpdatePositionTime))
            .Join(card.transform.DOLocalRotate(-GetRotations(GetIndex(card), 1).First().pos, UpdatePositionTime))
            .OnComplete(() => card.MoveSequence = null);
        // If a sequence is already running it is killed, so the hover response starts at once
        // instead of waiting.
        if (card.MoveSequence == null)
        {
            card.MoveSequence = seq;
        }
        else
        {
            card.MoveSequence?.Kill();
            card.MoveSequence = seq;
        }

        // The push distance is the card's on-screen width times MoveAwayRatioCard, for example 200
        // * 0.3 = 60.
        if (MoveAwayOn) MoveAway(GetIndex(card), card.image.Size().x * MoveAwayRatioCard);    // other cards moving away
    }

    private void Raycast_OnExit(object sender, CardScript card)
    {
        if (!quiet) Debug.Log("Raycast_OnExit: " + card.gameObject.name);
        card.IsHovered = false;

        // sort to position
        card.transform.parent.SetSiblingIndex(GetIndex(card));

        // A pause of UpdateSelectionSleep comes first, so a quick re-enter kills this sequence
        // before the card drops back.
        var seq = DOTween.Sequence()
            .AppendInterval(UpdateSelectionSleep)
            .Append(card.transform.DOLocalMoveY(BaseRadius, UpdateSelectionTime))
            .Join(card.transform.DOLocalRotate(Vector3.zero, UpdatePositionTime))
            .Join(card.transform.DOScale(Vector3.one * BaseScale, UpdatePositionTime))
            .OnComplete(() => card.MoveSequence = null);
        if (card.MoveSequence == null)
        {
            card.MoveSequence = seq;
        }
        else
        {
            // The running sequence is left alive. Its completion callback is replaced, so when it
            // ends MoveSequence points at the new sequence instead of being cleared.
            card.MoveSequence.OnComplete(() => card.MoveSequence = seq);
        }

        if (MoveAwayOn) MoveBack(GetIndex(card));        // return all cards to position
    }


    /// <summary>
    /// Compares by reference only and returns -1 when the card is not held.
    /// </summary>
    public int GetIndex(CardScript cs)
    {
        return CardScripts.FindIndex(c => (object)c == (object)cs);
    }


    // MOVE AWAY
    // move X 
    // time = delay
    // moveTime = speed of moving
    private void MoveAway(int index, float travelDistance)
    {
        MoveAllX(index, travelDistance, MoveAwayTimeTrigger, MoveAwayTimeGoing);
    }

    // go to normal positions quickly after a short delay
    private void MoveBack(int index)
    {
        MoveAllX(index, 0, MoveAwayTimeBack, MoveAwayTimeReturning);
    }

    /// <summary>
    /// These are absolute local X targets. With value 60, earlier cards go to X 60 and later cards
    /// to X -15, and the card at index stays put. Value 0 sends them all back to X 0.
    /// </summary>
    private void MoveAllX(int index, float value, float delay, float timeMoving)
    {
        // all previous
        for (int i = 0; i < index; i++)
        {
            MoveCardX(i, value, delay, timeMoving);
        }

        // all after
        for (int i = index + 1; i < CardScripts.Count; i++)
        {
            MoveCardX(i, - value / 4, delay, timeMoving);
        }
    }

    // moves a single card 
    private void MoveCardX(int index, float value, float time, float moveTime)
    {
        var card = CardScripts[index];
        // seq to not interrupt other seq
        var seq = DOTween.Sequence()
            .AppendInterval(time)
            .Append(card.gameObject.transform.DOLocalMoveX(value, moveTime))
            .OnComplete(() => card.MoveSequence = null);
        // if no move sequence start it
        if (card.MoveSequence == null)
        {
            card.MoveSequence = seq;
        }
        else    //wait for the move seq 
        {
            card.MoveSequence.OnComplete(() => card.MoveSequence = seq);
        }
    }

    // find the card hovered by raycast
    private void Raycast_OnHits(object sender, RaycastHit2D[] e)
    {
        // Takes the CardScript found under each hit and drops the hits that have none. Of the rest
        // it keeps the one whose image parent has the highest sibling index, which is the card
        // drawn in front.
        var hoveredCardImage = e.Select(x => { return x.transform.gameObject.GetComponentInChildren<CardScript>(); }).Where(x => x != null).OrderByDescending(x => x.image.transform.parent.GetSiblingIndex()).FirstOrDefault();
        if (hoveredCardImage != null && hoveredCardImage != Hovered)
        {
            if (Hovered != null)
            {
                Hovered.IsHovered = false;
            }
            hoveredCardImage.IsHovered = true;
            Hovered = hoveredCardImage;
            UpdateRotations();
        }
        else if(hoveredCardImage == null && Hovered != null)
        {
            Hovered.IsHovered = false;
            Hovered = null;
        }
    }

    public void MoveToHand(CardScript newCard)
    {
        StoreInHand(newCard);
        UpdateRotations();
    }

    /// <summary>
    /// Stores the whole batch first and recomputes the fan once at the end.
    /// </summary>
    public void MoveToHand(List<CardScript> newCards)
    {
        foreach (var newCard in newCards)
        {
            StoreInHand(newCard);
        }
        UpdateRotations();
    }

    public void RemoveFromHand(CardScript card)
    {
        RemoveFromhand(card);
        UpdateRotations();
    }

    public void RemoveFromHand(List<CardScript> toBeRemoved)
    {
        foreach (var card in toBeRemoved)
        {
            RemoveFromhand(card);
        }
        UpdateRotations();
    }

    /// <summary>
    /// Activates the card, wraps it in a new holder, resets its offset and scale, registers it for
    /// hover events and appends it, so it takes the last fan slot.
    /// </summary>
    private void StoreInHand(CardScript card)
    {
        card.isInHand = true;
        card.gameObject.SetActive(true);
        CreateHolder(card);
        card.gameObject.transform.localPosition = CardLocalPosition;
        card.IsSelected = false;
        card.transform.localScale = Vector3.one * BaseScale;
        raycastHandlerScript.Track(card);
        CardScripts.Add(card);
    }

    // puts card into hand
    // initPos for deck postion, or initial
    private void CreateHolder(CardScript card, Vector3? initPos = null, float? travelDuration = null )
    {
        // detached parent so it will rotate with cards
        GameObject holderObj = new GameObject();
        
        // Setting parent keeps the world position, so initPos is taken as a world-space start
        // before the holder moves to its local bottom position.
        holderObj.transform.parent = transform;
        if(initPos != null)
            holderObj.transform.position = ((Vector3)initPos);
        
        var bottomPos = new Vector3(0, - BaseRadius, 0);
        // With a duration the holder glides from initPos to the fan pivot. Without one it snaps
        // there.
        if (travelDuration != null)
            holderObj.transform.DOLocalMove(bottomPos, (float)travelDuration);
        else
            holderObj.transform.localPosition = bottomPos;

        holderObj.name = "Card holder: " + card.name;

        holderObj.transform.localScale = Vector3.one;
        // SetParent keeps the card's world position. Callers then set or tween its local offset to
        // CardLocalPosition.
        card.gameObject.transform.SetParent(holderObj.transform);

        
    }

    // return from deck
    public void BackToHand(CardScript card, float travelDuration, int? index = null, bool createHolder = false)
    {
        // The card's current world position becomes the holder's start, so the card does not jump
        // when it is reparented.
        if(createHolder)
            CreateHolder(card, card.transform.position, travelDuration);

        // A null index appends the card. Otherwise it is inserted, and an index greater than Count
        // makes List.Insert throw.
        if (index == null)
            CardScripts.Add(card);
        else
            CardScripts.Insert((int)index, card);

        UpdateRotations();

        // The card is tracked only when this sequence completes, so no hover events fire while it
        // is still travelling.
        var seq = DOTween.Sequence()
            .Append(card.transform.DOLocalMove(CardLocalPosition, travelDuration))
            .Join(card.transform.DOScale(Vector3.one * BaseScale, travelDuration))
            .OnComplete(() =>
            {
                raycastHandlerScript.Track(card);

                card.MoveSequence = null;
            });
        if (card.MoveSequence != null)      // if moving kill
        {
            card.MoveSequence.Kill();
            card.MoveSequence.Join(seq);
        }
        else
            card.MoveSequence = seq;

        // The selection and hand flags are set at once, before the travel tween ends.
        card.IsSelected = false;
        card.isInHand = true;
    }

    /// <summary>
    /// Only the flag, the tracking and the list entry change. The card's holder and GameObject are
    /// left as they are.
    /// </summary>
    private void RemoveFromhand(CardScript card)
    {
        card.isInHand = false;
        raycastHandlerScript.UnTrack(card);
        CardScripts.Remove(card);
    }

    /// <summary>
    /// Sibling indices follow list order, so later cards draw on top. Each earlier rotate tween is
    /// killed so that two tweens never fight over the same holder.
    /// </summary>
    private void UpdateRotations()
    {
        int i = 0;
        foreach (var (c, pos) in GetRotations(0, CardScripts.Count))
        {
            c.transform.parent.SetSiblingIndex(i);
            if (c.RotateTween != null)
            {
                c.RotateTween.Kill();
            }
            c.RotateTween = c.transform.parent.DORotate(pos, UpdatePositionTime);
            i++;
        }
    }

    private IEnumerable<(CardScript card, Vector3 pos)> GetRotations(int startIndex, int count)
    {
        // Worked example with the defaults -35, 35 and cap 5. Three cards give 70 / 2 = 35, capped
        // to 5, and since 70 > 10 the start is -5, so the angles are -5, 0 and 5. Twenty cards
        // give about 3.68 and start near -35, filling the whole range. One card gives space 0,
        // start 0 and angle 0.
        var space = CardScripts.Count > 1 ? (MaxAngle - MinAngle) / (CardScripts.Count - 1) : 0;
        space = space > MaximalBaseSpace ? MaximalBaseSpace : space;
        float deckStartAngle = MinAngle;
        if (MaxAngle - MinAngle > space * (CardScripts.Count - 1))
        {
            deckStartAngle = -space * (CardScripts.Count - 1) / 2;
        }
        // Adding startIndex makes a one-card query return the same angle that the full fan gives
        // that card.
        return CardScripts.Skip(startIndex).Take(count).Select((x, i) => (x, new Vector3(0, 0, deckStartAngle + space * (startIndex + i))) );
    }
}
