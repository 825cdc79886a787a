/*
 * Relays pointer enter, exit and click callbacks from tracked cards as events, with this handler
 * as the sender. Track hooks the forwarding methods to a card's callbacks and applies the current
 * interactable setting to it. UnTrack unhooks them. Setting CardsInteractable pushes the new value
 * to every card in the tracked set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// between cardscript events and the game
public class RaycastHandlerScript : MonoBehaviour
{
    /// <summary>
    /// Every tracked card reaches subscribers through the forwarding methods, whether it was
    /// tracked before or after the subscription.
    /// </summary>
    private event EventHandler<CardScript> _onEnter;
    public event EventHandler<CardScript> OnEnter
    {
        add
        {
            _onEnter += value;
        }
        remove
        {
            _onEnter -= value;
        }
    }

    private event EventHandler<CardScript> _onExit;
    public event EventHandler<CardScript> OnExit
    {
        add
        {
            _onExit += value;
        }
        remove
        {
            _onExit -= value;
        }
    }

    private event EventHandler<CardScript> _onClick;
    public event EventHandler<CardScript> OnClick
    {
        add
        {
            _onClick += value;
        }
        remove
        {
            _onClick -= value;
        }
    }


    HashSet<CardScript> tracked = new HashSet<CardScript>();

    public void Track(CardScript card)
    {
        tracked.Add(card);
        // A newly tracked card takes the handler's current setting rather than keeping its own.
        card.Interactable = CardsInteractable;
        card.pointerClick += OnClickMethod;
        card.pointerEnter += OnEnterMethod;
        card.pointerExit += OnExitMethod;
    }

    bool _cardsInterable = true;
    public bool CardsInteractable
    { 
        get { return _cardsInterable; } 
        set
        {
            _cardsInterable = value;
            foreach(var t in tracked)
            {
                t.Interactable = value;
            }
        }
    }

    private void OnClickMethod(CardScript c)
    {
        // With no subscribers the callback does nothing.
        _onClick?.Invoke(this, c);
    }

    private void OnEnterMethod(CardScript c)
    {
        _onEnter?.Invoke(this, c);
    }

    private void OnExitMethod(CardScript c)
    {
        _onExit?.Invoke(this, c);
    }

    public void UnTrack(CardScript card)
    {
        tracked.Remove(card);
        // After untracking, the card is interactable whatever CardsInteractable holds.
        card.Interactable = true;
        card.pointerClick -= OnClickMethod;
        card.pointerEnter -= OnEnterMethod;
        card.pointerExit -= OnExitMethod;
    }
}
